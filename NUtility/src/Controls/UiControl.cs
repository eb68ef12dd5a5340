/*
 * Base for controls drawn from skin elements. It holds the element name, a shared argument table,
 * a location rectangle, and selection, visibility and alpha state. By default it always asks for
 * rendering, renders nothing, and treats a click or double-click as handled when the point falls
 * inside location.
 */
using System;
using System.Drawing;
using System.Collections;

namespace NUtility.Controls
{
  public class UiControl : IDisposable
  {
		protected SkinHelper skinHelper;
		protected string name;
		/// <summary>
		/// The same Hashtable the control was built with, held by reference, so edits made
		/// elsewhere are seen here.
		/// </summary>
		protected System.Collections.Hashtable skinArgs;
		protected RectangleF location;
		protected bool selected;
    protected bool visible=true;
    /// <summary>
    /// Callers use 255 for full strength and 30 or 64 for dimmed.
    /// </summary>
    protected uint alpha = 255;

      protected UiControl(string name, Hashtable args, SkinHelper skinHelper)
      {
        this.name = name;
        this.skinArgs = args;
        this.skinHelper = skinHelper;
      }

    public virtual bool Selected
		{
			get {return selected;}
			set {selected=value;}
		}

    public virtual bool Visible
    {
      get { return visible; }
      set { visible = value; }
    }

    public virtual uint Alpha
    {
      get { return alpha; }
      set { alpha = value; }
    }

		public virtual RectangleF Location
		{
			get {return location;}
			set {location=value;}
		}

		public virtual Hashtable Args
		{
			get {return skinArgs;}
			set {skinArgs=value;}
		}

		public virtual string Name
		{
			get {return name;}
			set {name=value;}
		}

    public virtual bool NeedsRendering()
    {
        return true;
    }

		public virtual System.Collections.Generic.List<UiElement> GetRenderList()
		{
      return new System.Collections.Generic.List<UiElement>();
    }

		public virtual bool OnClick(PointF point)
		{
			if (location.Contains(point))
			{
				return true;
			}
			else return false;
		}

		public virtual bool OnDblClick(PointF point)
		{
			if (location.Contains(point))
			{
				return true;
			}
			else return false;
		}

		/// <summary>
		/// Builds "key_value|" for each entry while holding a lock on the table. Hashtable
		/// enumeration order is not defined, so two tables with equal contents may give different
		/// strings.
		/// </summary>
		protected string GetArgHash(Hashtable args)
		{
			string hash="";
      
      lock (args)
			{
				foreach (string key in args.Keys)
				{
					hash=hash+key+"_"+args[key]+"|";
				}
			}

			return hash;
		}

    public virtual void Dispose()
    {
    }
  }
}

/*
 * A row of named buttons drawn through a UiStatic. The buttons are described by entries in a
 * shared Hashtable: "@buttonN" holds a label and "@buttonNSelected"/"@buttonNUnselected" hold
 * flags, with N counted from 1. Left and Right keys move the selection and wrap at the ends, and a
 * click is mapped to a skin sub-element by its percentage position. Return or a click passes a
 * button name to the callback. The strip is shown when its Visible flag is set or while
 * VisibleUntil lies in the future; otherwise the "ButtonListHidden" element, at alpha 64, is drawn
 * if it exists.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;

namespace NUtility.Controls
{
  public class UiButtonStrip : UiControl
  {
    private enum AnimationDirection
    {
      FADE_IN = 0,
      FADE_OUT = 1,
    }

    /// <summary>
    /// Receives the name of the activated button, or "Exit" when Escape or Down is pressed on the
    /// strip.
    /// </summary>
    public interface IUiButtonStripCallback
    {
      void ButtonStripCallback(string button);
    }
		
		UiStatic uiStatic;
    /// <summary>
    /// Created only when elementName is "ButtonList"; for any other name it stays null and a closed
    /// strip draws nothing.
    /// </summary>
    UiStatic uiStaticHidden;

		string elementName;
    string[] buttons;
		int selectedButtonIndex=0;
		IUiButtonStripCallback callback;

    bool animationEnabled;
    int animationDurationMS=150;
    bool animating;
    AnimationDirection animationDirection;
    /// <summary>
    /// Set with the fade-in fields by the VisibleUntil setter.
    /// </summary>
    System.DateTime animationStartTime=System.DateTime.Now;
    
    /// <summary>
    /// MinValue means closed; callers open the strip by setting a time in the future.
    /// </summary>
    DateTime visibleUntil=DateTime.MinValue;
    /// <summary>
    /// The same table is passed to the base class and to both UiStatic objects, so changes here
    /// reach the skin.
    /// </summary>
    Hashtable args;

    public UiButtonStrip(string elementName, string[] buttons, IUiButtonStripCallback callback, Hashtable args, SkinHelper skinHelper)
      : base(elementName,args,skinHelper)
    { 
      this.elementName=elementName;
			this.buttons=buttons;
			this.callback=callback;
      this.args=args;

      alpha = skinHelper.GetElementAlpha(name);

			// Slots 0 to 9 are cleared first, then the buttons fill slots from 1. For
			// {"Back","Play"} the result is "@button1"="Menu", selected, and "@button2"="Play",
			// unselected, with 3 to 9 empty.
			args["@buttonText"]=name;
			for(int i=0; i<10; i++)
			{
				args["@button"+i]="";
				args["@button"+i+"Selected"]=false;
				args["@button"+i+"Unselected"]=true;
			}
			int count=0;
	    foreach(string button in buttons)
			{
        string buttonDisplayName = button;
        if (buttonDisplayName == "Back")
        {
          buttonDisplayName = "Menu";
        }
        count++;
				args["@button"+count]=buttonDisplayName;
				if (count-1==selectedButtonIndex)
				{
					args["@button"+count+"Selected"]=true;
					args["@button"+count+"Unselected"]=false;
				}
				else
				{
					args["@button"+count+"Selected"]=false;
					args["@button"+count+"Unselected"]=true;
				}
			}
      // The rectangle comes from the skin and is used for hit tests by this strip and by the
      // plugins.
      location = skinHelper.GetRelativeElementRectangle(elementName);
      uiStatic = new UiStatic(elementName, args, skinHelper);

      if (elementName == "ButtonList")
      {
        uiStaticHidden = new UiStatic("ButtonListHidden", args, skinHelper);
        uiStaticHidden.Alpha = 64;
      }
    }
    
    /// <summary>
    /// Declared with new, so code that reads Visible through a UiControl reference gets the plain
    /// flag and ignores VisibleUntil.
    /// </summary>
    public new virtual bool Visible
    {
      get 
      {
        if ( visibleUntil>System.DateTime.Now)
        {
          return true;
        }
        else
        {
          return visible;
        }
      }
      set 
      { 
        visible = value; 
      }
    }

    public DateTime VisibleUntil
    {
      get 
      {
        return visibleUntil; 
      }
      set 
      {
        // The test uses the old value, so the fade-in state is set only when the strip was closed
        // before the assignment. The EnableAnimation setting defaults to true when absent.
        if (visibleUntil < System.DateTime.Now)
        {
          animationEnabled = SettingsHelper.GetInstance().GetSetting("/Settings/General/EnableAnimation", true);
          if (animationEnabled)
          {
            animationStartTime = System.DateTime.Now;
            animationDirection = AnimationDirection.FADE_IN;
            animating = true;
          }
        }

        visibleUntil = value;
      }
    }

		public override bool OnClick(PointF point)
		{
			if (location.Contains(point))
			{
				// The point is converted to percentages of the strip. With X at 100, a width of
				// 200 and a point at 150, x = (100/200)*50 = 25.
				float x = (100f/location.Width)*(point.X - location.X);
				float y = (100f/location.Height)*(point.Y - location.Y);

				string subElement = skinHelper.GetNamedSubElementAtPoint(elementName, new PointF(x,y));

				if (subElement != null)
				{
					for (int i=0; i<buttons.Length; i++)
					{
						// Skin sub-element "@buttonK" matches array index K-1.
						if (subElement == "@button"+(i+1))
						{
							selectedButtonIndex = i;
							args["@buttonText"] = name;
							// Slots are rebuilt the same way as in the constructor, so only the
							// clicked button is flagged as selected.
							for(int j=0; j<10; j++)
							{
								args["@button"+j]="";
								args["@button"+j+"Selected"]=false;
								args["@button"+j+"Unselected"]=true;
							}
							int count=0;
							foreach(string button in buttons)
							{
                                string buttonDisplayName = button;
                                if (buttonDisplayName == "Back")
                                {
                                    buttonDisplayName = "Menu";
                                }
								count++;
								args["@button"+count]=buttonDisplayName;
								if (count-1==selectedButtonIndex)
								{
									args["@button"+count+"Selected"]=true;
									args["@button"+count+"Unselected"]=false;
								}
								else
								{
									args["@button"+count+"Selected"]=false;
									args["@button"+count+"Unselected"]=true;
								}
							}
							uiStatic.Args=args;
							string buttonToFire = buttons[selectedButtonIndex];
                            if (buttonToFire == "Menu")
                            {
                                buttonToFire = "Back";
                            }
							// The callback gets the name from the array, not the "Menu" display
							// label.
							callback.ButtonStripCallback(buttonToFire);
							break;
						}
					}

					// Returns true for any named sub-element, even one that matches no button.
					return true;
				}
			}

			return false;
		}

    public bool OnKeyDown(KeyEventArgs e)
    {
      Keys key = e.KeyCode;
      switch(key)
      {
        // Left at index 0 wraps to the last button; with 3 buttons it goes 0, 2, 1, 0.
        case Keys.Left:
          selectedButtonIndex--;
          if (selectedButtonIndex<0)
          {
            selectedButtonIndex=buttons.Length-1;
          }
          break;
        case Keys.Right:
          selectedButtonIndex++;
          if (selectedButtonIndex>=buttons.Length)
          {
            selectedButtonIndex=0;
          }
          break;
        // Fires the raw array name, such as "Back".
        case Keys.Return:
          callback.ButtonStripCallback(buttons[selectedButtonIndex]);
          break;
        // Sends "Exit" so the owner closes the strip, then resets the selection to the first
        // button for the next time it opens.
        case Keys.Escape: case Keys.Down:
          callback.ButtonStripCallback("Exit");
          selectedButtonIndex=0;
          break;
        case Keys.Up: break;
      }

        // The slots are rebuilt after every key, even one not handled above, so the skin always
        // reflects selectedButtonIndex.
        args["@buttonText"] = name;
        int count = 0;
        for (int j = 0; j < 10; j++)
        {
            args["@button" + j] = "";
            args["@button" + j + "Selected"] = false;
            args["@button" + j + "Unselected"] = true;
        }
        foreach (string button in buttons)
        {
            string buttonDisplayName = button;
            if (buttonDisplayName == "Back")
            {
                buttonDisplayName = "Menu";
            }
            count++;
            args["@button" + count] = buttonDisplayName;
            if (count - 1 == selectedButtonIndex)
            {
                args["@button" + count + "Selected"] = true;
                args["@button" + count + "Unselected"] = false;
            }
            else
            {
                args["@button" + count + "Selected"] = false;
                args["@button" + count + "Unselected"] = true;
            }
        }
      uiStatic.Args=args;

      // Returns false even when the key was used; the list plugin passes this value on as its own
      // result.
      return false;
    }

    public override System.Collections.Generic.List<UiElement> GetRenderList()
    {
      System.Collections.Generic.List<UiElement> renderList = new System.Collections.Generic.List<UiElement>();
      // The full strip is drawn while open or flagged visible, otherwise the hidden variant is
      // drawn, or nothing if there is none.
      if (visible || visibleUntil > System.DateTime.Now)
      {
        renderList.AddRange(uiStatic.GetRenderList());
      }
      else if (uiStaticHidden != null)
      {
        renderList.AddRange(uiStaticHidden.GetRenderList());
      }
      return renderList;
    }

    public override void Dispose()
    {
      uiStatic.Dispose();
      if (uiStaticHidden != null)
      {
        uiStaticHidden.Dispose();
      }
    }
  }
}

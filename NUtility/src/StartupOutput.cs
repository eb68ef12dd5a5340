/*
 * Declares an internal struct of two pointer fields, laid out for passing to native code.
 */
using System;
using System.Xml.Serialization;
using System.Data.Common;
using System.Runtime.InteropServices;

namespace NUtility
{
	/// <summary>
	/// Sequential layout keeps Hook first and Unhook second, in declaration order, when the struct
	/// is marshaled.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct StartupOutput
	{
		public IntPtr Hook;
		public IntPtr Unhook;
	}
}

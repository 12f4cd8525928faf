using System;
using System.Drawing;
using System.Windows.Forms;

namespace ImageProcessingWizard
{
	/// <summary>
	/// Gives the icon that the system associates with a file's type.
	/// </summary>
	public class IconHelper
	{
		public enum IconSize
		{
			Large,
			Small
		}

		public static Icon GetIcon(string fileName, IconSize size)
		{
			Icon icon = Icon.ExtractAssociatedIcon(fileName);
			if (size == IconSize.Small)
				icon = new Icon(icon, SystemInformation.SmallIconSize);
			return icon;
		}
	}
}

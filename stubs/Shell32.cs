// Stand-in for Windows' Shell32 COM library (Microsoft Shell Controls and Automation), which
// this machine does not have. Only FolderItem.Path is used: the folder tree's nodes carry a
// FolderItem in their Tag.
namespace Shell32
{
	public class FolderItem
	{
		private string path;

		public FolderItem(string path)
		{
			this.path = path;
		}

		public string Path
		{
			get { return path; }
		}
	}
}

// Stand-in for Furty.Windows.Forms.FolderTreeView, a third-party folder tree control that no
// registry serves. A TreeView that lists this machine's folders from its drives and fills a
// node's subfolders when it expands; each node's Tag is a Shell32.FolderItem.
using System;
using System.IO;
using System.Windows.Forms;

namespace Furty.Windows.Forms
{
	public class FolderTreeView : System.Windows.Forms.TreeView
	{
		public FolderTreeView()
		{
			this.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.FolderTreeView_BeforeExpand);
		}

		public void InitFolderTreeView()
		{
			BeginUpdate();
			Nodes.Clear();
			foreach (string drive in Environment.GetLogicalDrives())
			{
				AddFolderNode(Nodes, drive, drive);
			}
			if (Nodes.Count > 0)
			{
				Nodes[0].Expand();
			}
			EndUpdate();
		}

		public string GetSelectedNodePath()
		{
			if (SelectedNode == null)
				return "";
			return ((Shell32.FolderItem)SelectedNode.Tag).Path;
		}

		private void AddFolderNode(TreeNodeCollection nodes, string text, string path)
		{
			TreeNode node = nodes.Add(text);
			node.Tag = new Shell32.FolderItem(path);
			// An empty child stands for the subfolders until the node is first expanded.
			node.Nodes.Add("");
		}

		private void FolderTreeView_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			if (e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null)
				return;
			e.Node.Nodes.Clear();
			string[] folders;
			try
			{
				folders = Directory.GetDirectories(((Shell32.FolderItem)e.Node.Tag).Path);
			}
			catch (Exception)
			{
				return;
			}
			Array.Sort(folders);
			foreach (string folder in folders)
			{
				AddFolderNode(e.Node.Nodes, Path.GetFileName(folder), folder);
			}
		}
	}
}

/*
 * Workspace-view item whose behaviour depends on whether its LsFwId is a key of
 * AdlAdeleServices.Instance.AdlDico. A listed item shows icon 7, offers a detach entry under the
 * source control submenu and is deleted by an adl_rm command. An unlisted item shows icon 3,
 * offers a declare entry and uses the base deletion.
 */
using System;
using System.IO;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.Common.Package.DialogMessage;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.model
{
	public class AdlData : CatData
	{
		public AdlData(string path, string name, CatWsViewObject parent) : base(path, name, parent)
		{
		}

		/// <summary>
		/// Always returns true.
		/// </summary>
		public override bool GetTreeNode(int expandLevel, out CatwsViewTreeNode wsNode)
		{
			bool inLibrary = AdlAdeleServices.Instance.AdlDico.ContainsKey(LsFwId);
			wsNode = inLibrary ? new CatwsViewTreeNode(this, 7, 7) : new CatwsViewTreeNode(this, 3, 3);

			return true;
		}

		public override void FillContextualMenu(ref ContextMenuStrip ctxtMenu)
		{
			if (ctxtMenu == null) throw new ArgumentNullException("ctxtMenu");
			base.FillContextualMenu(ref ctxtMenu);
			// Guards against the base method having set the menu to null.
			if (ctxtMenu == null) throw new ArgumentException("Contextual menu is empty", "ctxtMenu");


			ctxtMenu.Items.Add(new ToolStripSeparator());

			ToolStripMenuItem sourceControlMenu = new ToolStripMenuItem(ADELEWSViewUI_nls.SourceControl3);
			ctxtMenu.Items.Add(sourceControlMenu);

			ToolStripDropDownMenu scm = new ToolStripDropDownMenu();
			scm.Items.Add(AdlAdeleServices.Instance.AdlDico.ContainsKey(LsFwId) ? AdlMenus.Instance().Adl_Detach_Item : AdlMenus.Instance().Adl_DeclareWe_Item);


			sourceControlMenu.DropDown = scm;
		}

		public override void Delete()
		{
			if (AdlAdeleServices.Instance.AdlDico.ContainsKey(LsFwId))
			{
				string message = string.Format(ADELEWSViewUI_nls.AreYouSureYouWantToDelete0, Name);
				// Button2, No, is the default, so pressing Enter keeps the element.
				if (MessageBox.Show(message, ADELEWSViewUI_nls.ConfirmDelete, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					// The name is quoted so a name with spaces stays one argument, and the working
					// path is the item's folder so the bare name resolves there.
					string dosCommand = "adl_rm \"" + Name + "\"";
					var fwRemoveCommand = new CatDosCommand("SCM", dosCommand, PresentationResources.RemoveElement)
					{
						WorkingPath = Path.GetDirectoryName(FullPath)
					};
					CatToolServices.Instance.ExecuteDosCommand(fwRemoveCommand);
				}
			}
			else base.Delete();
		}
	}
}

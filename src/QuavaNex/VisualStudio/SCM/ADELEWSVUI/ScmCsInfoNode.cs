/*
 * Tree node for one change set, holding its id, status, description and current flag as strings
 * compared against "OPENED", "CLOSED" and "TRUE". UpdateNode derives the icon, font, label and
 * allowed menu actions from those fields, and FillContextualMenu turns the flags into menu
 * entries. Each menu handler first calls ADLEngineUI to act on the change set, then updates the
 * local fields and calls UpdateNode so the node matches.
 */
using System;
using System.Windows.Forms;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
using QuavaNex.VisualStudio.CATWSDialog;

namespace QuavaNex.VisualStudio.SCM.ADELEWSVUI
{
	[Serializable]
	public class ScmCsInfoNode : ScmInfoNode
	{
		public string _csId;
		public string _csStatus;
		public string _csDescr;
		public string _csCurrent;
		public SCMCSNodeCtxMenu menuField;

		public ScmCsInfoNode(string csId, string csStatus, string csDescr, string csCurrent)
			: base(csId)
		{
			// The change set id is also the Tag, so the node can be found by that id.
			Tag	= csId;

			_csId			= csId;
			_csStatus		= csStatus;
			_csDescr		= csDescr;
			_csCurrent		= csCurrent;

			UpdateNode();
		}

		/// <summary>
		/// Recomputes icon, bold font, label and menu flags from the fields; call it after any
		/// field changes. The menu flags follow the set's current state.
		/// </summary>
		public void UpdateNode()
		{
			int imIdx;

			// Any status other than exactly "OPENED", including null, gets icon 22; opened sets
			// get icon 20.
			if ("OPENED" != _csStatus)
			{
				SelectedImageIndex = imIdx		= 22;
			}
			else
			{
				SelectedImageIndex = imIdx		= 20;
			}

			ImageIndex = SelectedImageIndex = imIdx;

			NodeFont = "TRUE" == _csCurrent ? new System.Drawing.Font(AdlAdeleServices.Instance.ScmTreeView.Font, System.Drawing.FontStyle.Bold) : new System.Drawing.Font(AdlAdeleServices.Instance.ScmTreeView.Font, System.Drawing.FontStyle.Regular);
			Text = ToString();
			// Every set may have its description changed. Opened sets can also be closed, and
			// opened sets that are not current can also be made current. Example: status "OPENED"
			// with current "FALSE" gives all three flags, while current "TRUE" gives only set and
			// close.
			menuField = SCMCSNodeCtxMenu.cs_set_cs;
			if ("OPENED" == _csStatus)
			{
				menuField |= SCMCSNodeCtxMenu.cs_close_cs;
				if ("TRUE" != _csCurrent)
					menuField |= SCMCSNodeCtxMenu.cs_ch_cs;
			}
		}
		
		public override string ToString()
		{
			// Example: an empty description with id 42 gives "<no description> [42]".
			string csdescr = String.IsNullOrEmpty(_csDescr) ? "<no description>" : _csDescr;
			return csdescr + " [" + _csId + "]" ;
		}

		public override object Clone()
		{
			ScmInfoNode clone = new ScmCsInfoNode(_csId, _csStatus, string.Format("{1} [{0}]", Name, _csDescr), _csCurrent);
			clone.MenuField	= MenuField;
			clone.Text		= Text;
			// The copy is returned without child nodes.
			clone.Nodes.Clear();
			
			return clone;
		}

		public override void FillContextualMenu(ref ContextMenuStrip ctxMenu)
		{
			// A null menu is replaced by a new one, returned through the ref parameter. Every
			// entry except Change description also needs a non-empty description.
			if (null == ctxMenu)
				ctxMenu = new ContextMenuStrip();

			// Change cs
			if ((menuField & SCMCSNodeCtxMenu.cs_ch_cs) == SCMCSNodeCtxMenu.cs_ch_cs
				&& _csStatus != "CLOSED" && !String.IsNullOrEmpty(_csDescr))
				ctxMenu.Items.Add(new ToolStripMenuItem("Set as current", null, _OnChCs));

			// Change description
			if ((menuField & SCMCSNodeCtxMenu.cs_set_cs) == SCMCSNodeCtxMenu.cs_set_cs)
				ctxMenu.Items.Add(new ToolStripMenuItem("Change description", null, _OnChangeDescription));

			// Close cs
			if ((menuField & SCMCSNodeCtxMenu.cs_close_cs) == SCMCSNodeCtxMenu.cs_close_cs
				&& !String.IsNullOrEmpty(_csDescr))
				ctxMenu.Items.Add(new ToolStripMenuItem("Close", null, _OnCloseCs));

			// Clone
			if (!String.IsNullOrEmpty(_csDescr))
				ctxMenu.Items.Add(new ToolStripMenuItem("Clone", null, _OnClone));
		}

		public void _OnChCs(object sender, EventArgs e)
		{
			// The previous current id is read before switching so that its node can be refreshed
			// afterwards.
			string prevCsId = ADLEngineUI.CurrentChangeSetId();
			ADLEngineUI.AdlChangeCs(_csId);
			_csCurrent = "TRUE";
			UpdateNode();
			ADLEngineUI.UpdateCsNode(prevCsId, 3);
			ADLEngineUI.ShowCheckedFilesUnderCs(this, null); 
			
		}

		public void _OnClone(object sender, EventArgs e)
		{
			string newCs;
			ADLEngineUI.AdlMakeCs(out newCs);
			ADLEngineUI.AdlEditCs(newCs, _csDescr);
			// The clone starts opened and not current. It is made current only when this node has
			// a parent to hold it.
			ScmCsInfoNode clone = new ScmCsInfoNode(newCs, "OPENED", _csDescr, "FALSE");
			if (Parent != null)
			{
				Parent.Nodes.Add(clone);
				clone._OnChCs(null, null);
			}
		}

		///<summary>
		///Permet de changer la description de la configuration
		///</summary>
		public void _OnChangeDescription(object sender, EventArgs e)
		{
			CatInputBox inputBox = new CatInputBox();
			inputBox.Text = "Manage change set";
			inputBox._Label.Text = "Change set description:";
			inputBox._TBEdit.Text = _csDescr;
			// The engine and the field are updated only on OK; the input box is disposed either
			// way.
			if (DialogResult.OK == inputBox.ShowDialog())
			{

				ADLEngineUI.AdlEditCs(_csId, inputBox._TBEdit.Text);
				_csDescr = inputBox._TBEdit.Text;
				UpdateNode();
			}
			inputBox.Dispose();
		}
		///<summary>
		///Permet de fermer un cs
		///</summary>
		public void _OnCloseCs(object sender, EventArgs e)
		{
			// Once the set is closed, UpdateNode drops the close and set-as-current flags and
			// shows icon 22.
			ADLEngineUI.AdlCloseCs(_csId);
			_csStatus = "CLOSED";
			UpdateNode();
		}


	}
}

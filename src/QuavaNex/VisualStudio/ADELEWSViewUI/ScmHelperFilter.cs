/*
 * Keeps per-workspace filter settings in seven indexed categories, each with an active flag, a
 * list of filter strings and a count of filtered elements, though only categories 1 and 4 are
 * saved. Instance hands out one shared object and rebuilds it through Get whenever the workspace
 * path reported by CatToolServices differs from the path it was built for, so the filters follow
 * workspace switches. Write stores the active flags as a bit mask, plus the two saved lists, in an
 * XML file under the workspace. Get reads that file back into a fresh object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
	public class ScmHelperFilter
	{
		const string TOOLSDATA_VS = "\\ToolsData\\VisualStudio";	

		/// <summary>
		/// Category indexes serve both as list positions and as bit positions in the saved status
		/// mask: 1 gives bit value 2 and 4 gives 16.
		/// </summary>
		public const int UndeclaredElements = 1;
		const string UNDECLARED_ELEMENTS_TAG = "Undeclared";
		
		const string POTENTIAL_ERRORS_TAG = "PotentialErrors";
		public const int PotentialErrors = 4;

		/// <summary>
		/// The constructor sizes every per-category list to this count, so indexes 0 to 6 are valid
		/// and larger ones throw.
		/// </summary>
		private const int NB_OF_FILTER_CATEGORIES = 7;
		
		/// <summary>
		/// Current workspace root path
		/// </summary>
		private static string _currentPath;

		/// <summary>
		/// The three lists are parallel: position i in each list belongs to category i.
		/// </summary>
		readonly List<bool> _activeStatusList		= new List<bool>();
		readonly List<List<string>> _filterList		= new List<List<string>>();
		readonly List<int> _filterEltCount			= new List<int>();

		public static event FilterStatusChangedEventHandler StatusChanged;

		private ScmHelperFilter()
		{
			for (int i = 0; i < NB_OF_FILTER_CATEGORIES; i++)
			{
				_filterList.Add(new List<string>());
				_filterEltCount.Add(0);
				_activeStatusList.Add(false);
			}
		}

		/// <summary>
		/// Clears only the counters; filter strings and active flags are kept.
		/// </summary>
		public void Reset()
		{
			for (int i = 0; i < NB_OF_FILTER_CATEGORIES; i++)
				_filterEltCount[i] = 0;
		}

		public int GetFilteredElementCount(int categoryIndex)
		{
			return _filterEltCount[categoryIndex];
		}

		public void IncFilteredElementCount(int categoryIndex)
		{
			_filterEltCount[categoryIndex]++;
		}

		/// <summary>
		/// A category counts as active only when its flag is set and it holds at least one filter.
		/// An enabled but empty category therefore filters nothing and is saved as inactive.
		/// </summary>
		public bool IsActive(int filterIndex)
		{
			return _activeStatusList[filterIndex] && _filterList[filterIndex].Count != 0;
		}

		/// <summary>
		/// Raises StatusChanged only when the flag really changes, so repeated calls with the same
		/// value notify nobody.
		/// </summary>
		public void SetAsActive(int filterIndex, bool value)
		{
			bool before = _activeStatusList[filterIndex];
			_activeStatusList[filterIndex] = value;
			if (before != value)
				StatusChanged(this);
		}

		#region Singleton

		/// <summary>
		/// Compares the workspace path on every read, and a new path reloads the settings from that
		/// workspace's file, so callers should not keep the returned object across workspace
		/// changes. The lock makes the check and the reload one step across threads.
		/// </summary>
		public static ScmHelperFilter Instance
		{
			get
			{
				lock (Padlock)
				{
					if (!CatToolServices.Instance.CurrentWorkspacePath.Equals(_currentPath))
					{
						_instance = Get();
						_currentPath = CatToolServices.Instance.CurrentWorkspacePath;
					}
					return _instance;
				}
			}
		}

		private static readonly object Padlock = new object();
		private static ScmHelperFilter _instance;
		#endregion

		#region Managing list

		public List<string> GetFilterList(int index)
		{
			return _filterList[index];
		}

		#endregion

		#region Save / Restore
		/// <summary>
		/// Replaces any existing file rather than merging, so the saved file mirrors the in-memory
		/// state.
		/// </summary>
		public void Write()
		{
			if (!Directory.Exists(DirectoryPath))
				Directory.CreateDirectory(DirectoryPath);

			if (File.Exists(FilePath))
				File.Delete(FilePath);

			XmlDocument xmlFile = new XmlDocument();
			XmlDeclaration xdec = xmlFile.CreateXmlDeclaration("1.0", "utf-8", null);
			xmlFile.InsertBefore(xdec, xmlFile.DocumentElement);

			XmlElement root = xmlFile.CreateElement("RootFilter");

			// Builds a bit mask with bit i for category i. With categories 1 and 4 active and
			// non-empty the mask is 2 + 16 = 18.
			int status = 0;
			for (int index = 0; index < NB_OF_FILTER_CATEGORIES; index++)
				if (IsActive(index))
					status += (int)(Math.Pow(2, index));
			
			root.SetAttribute("status", status.ToString(CultureInfo.InvariantCulture));

			XmlElement undeclaredElements = xmlFile.CreateElement(UNDECLARED_ELEMENTS_TAG);
			List<string> undeclaredFilterList = _filterList[UndeclaredElements];
			foreach (string filter in undeclaredFilterList)
			{
				XmlElement filterNode = xmlFile.CreateElement("Filter");
				filterNode.SetAttribute("filtervalue", filter);
				undeclaredElements.AppendChild(filterNode);
			}
			root.AppendChild(undeclaredElements);

			XmlElement potentialErrors = xmlFile.CreateElement(POTENTIAL_ERRORS_TAG);
			List<string> potentialErrorsFilterList = _filterList[PotentialErrors];
			foreach (string pe in potentialErrorsFilterList)
			{
				XmlElement filterNode = xmlFile.CreateElement("Filter");
				filterNode.SetAttribute("filtervalue", pe);
				potentialErrors.AppendChild(filterNode);
			}
			root.AppendChild(potentialErrors);

			xmlFile.AppendChild(root);

			xmlFile.Save(FilePath);
		}

		/// <summary>
		/// Null when no workspace is open, which makes Get return null.
		/// </summary>
		private static string FilePath
		{
			get 
			{
				if (DirectoryPath == null)
					return null;
				return DirectoryPath + "\\SCMFilterOptions.xml";
			}
		}

		private static string DirectoryPath
		{
			get 
			{
				if (string.IsNullOrEmpty(CatToolServices.Instance.CurrentWorkspacePath))
					return null;
				return CatToolServices.Instance.CurrentWorkspacePath + TOOLSDATA_VS;
			}
		}

		/// <summary>
		/// Builds a fresh filter object and loads flags and lists from the workspace file when one
		/// exists. If there is no file, or reading fails at any step, the object keeps whatever was
		/// loaded so far and defaults for the rest.
		/// </summary>
		private static ScmHelperFilter Get()
		{
			if (FilePath==null)
				return null;

			ScmHelperFilter result = new ScmHelperFilter();

			if (File.Exists(FilePath))
			{
				try
				{
					XmlDocument xmldoc = new XmlDocument();
					// Turns off resolution of external resources such as DTDs while loading.
					xmldoc.XmlResolver = null;
					xmldoc.Load(FilePath);
					if (xmldoc.DocumentElement != null 
						&& "RootFilter".Equals(xmldoc.DocumentElement.Name))
					{
						// A status of 18 sets the flags of categories 1 and 4 and clears the other
						// five. A missing or non-numeric attribute throws and ends loading through
						// the empty catch below.
						int status = Int32.Parse(xmldoc.DocumentElement.GetAttribute("status"));
						for (int index = 0; index < NB_OF_FILTER_CATEGORIES; index++)
						{
							int mask = (int) (Math.Pow(2, index));
							result._activeStatusList[index] = (status & mask) != 0;
							result._filterList.Add(new List<string>());
						}
						
						foreach (XmlNode child in xmldoc.DocumentElement.ChildNodes)
						{
							int filterIndex = -1;

							switch (child.Name)
							{
									case UNDECLARED_ELEMENTS_TAG:
									filterIndex = UndeclaredElements;
									break;

									case POTENTIAL_ERRORS_TAG:
									filterIndex = PotentialErrors;
									break;
							}
							// Child elements with any other name are skipped.
							if (filterIndex == -1)
								continue;
							
							foreach (XmlNode grandChild in child.ChildNodes)
							{
								// Takes the first attribute of each Filter element, whatever its
								// name; Write puts filtervalue there.
								if (grandChild.Name.Equals("Filter"))
									if (grandChild.Attributes != null) 
										result._filterList[filterIndex].Add(grandChild.Attributes[0].Value);
							}                            
						}
					}

				}
				catch (Exception)
				{
				}
			}
			return result;
		}
		#endregion
	}
}

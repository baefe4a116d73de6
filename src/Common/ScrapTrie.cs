/*
 * Keeps named text values, called scraps, in a trie shown by a TrieControl. ScrapManager fills the
 * trie from an embedded XML resource of stock scraps and then from an optional user XML file, and
 * it writes back only user scraps. ScrapTrie adds, renames, revalues and deletes user scraps. Its
 * context menu items are enabled only for user scraps, and it uses the dialogs to get names and
 * values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;

namespace Ixronex.Common
{
	public class Scrap
	{
		public bool IsUserScrap;
		public string Name;
		public string Value;

		public Scrap()
			: this(false, null, null)
		{
		}

		public Scrap(bool isUserScrap, string name, string value)
		{
			IsUserScrap = isUserScrap;
			Name = name;
			Value = value;
		}

        public override string ToString()
        {
            return Name;
        }
    }

	internal class ScrapManager
	{
		private string _stockScrapsResourceName;
		private string _userScrapsFile;

		public ScrapManager(string stockScrapsResourceName, string userScrapsFile)
		{
			_stockScrapsResourceName = stockScrapsResourceName;
			_userScrapsFile = userScrapsFile;
		}

        public void LoadScrapTrie(Trie<Scrap> trie)
		{
            // Stock scraps load first, then user scraps if the user file exists; a missing user
            // file is not an error.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(_stockScrapsResourceName))
            {
                LoadScraps(stream, trie);
                stream.Close();
            }

            if (File.Exists(_userScrapsFile))
            {
                using (FileStream stream = new FileStream(_userScrapsFile, FileMode.Open,
                    FileAccess.Read))
                {
                    LoadScraps(stream, trie);
                    stream.Close();
                }
            }
		}

        /// <summary>
        /// Because only user scraps are written, the "~ " prefix added to stock names on load never
        /// reaches the file.
        /// </summary>
        public void SaveScrapTrie(Trie<Scrap> trie)
		{
            // Save only user scraps
			List<Scrap> scraps = new List<Scrap>();

            foreach (Scrap scrap in trie.GetAllItems())
			{
				if (scrap.IsUserScrap)
				{
					scraps.Add(scrap);
				}
			}

			XmlSerializer serializer = new XmlSerializer(typeof(List<Scrap>));
			// FileMode.Create replaces any existing user file, so the saved list is the complete
			// set of user scraps.
			using (FileStream stream = new FileStream(_userScrapsFile,
				FileMode.Create, FileAccess.Write))
			{
				serializer.Serialize(stream, scraps);
				stream.Close();
			}
		}

        private void LoadScraps(Stream stream, Trie<Scrap> trie)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<Scrap>));
            List<Scrap> scraps = (List<Scrap>)serializer.Deserialize(stream);

            foreach (Scrap scrap in scraps)
            {
                // Stock scraps get a "~ " prefix, so every stock name in the trie starts with it,
                // while user scraps keep their names as stored.
                if (!scrap.IsUserScrap)
                {
                    scrap.Name = "~ " + scrap.Name;
                }

                trie.AddItem(scrap);
            }
        }
    }

    internal class ScrapTrie : TrieControl<Scrap>
	{
		private ScrapManager _scrapManager;
        private TextBoxBase _defaultValueControl;

        public ScrapTrie(string stockScrapsResourceName, string userScrapsFile,
			TextBoxBase defaultValueControl) : base(new Trie<Scrap>(false, true, true))
		{
			_scrapManager = new ScrapManager(stockScrapsResourceName, userScrapsFile);
			_defaultValueControl = defaultValueControl;

			// The menu is built and hooked before loading, and the constructor loads both scrap
			// sources at once, so the control is populated as soon as it is constructed.
			ItemContextMenu = CreateItemContextMenu();
			ItemContextMenu.Popup += ContextMenu_Popup;

			_scrapManager.LoadScrapTrie(Trie);
		}

		public void SaveUserScraps()
		{
			_scrapManager.SaveScrapTrie(Trie);
		}

        public bool ContainsScrap(string name)
        {
            return Trie.ContainsKey(name);
        }

        /// <summary>
        /// Rejects an empty name, and a name already in the trie, with ArgumentException; the new
        /// scrap is always a user scrap.
        /// </summary>
        public void AddUserScrap(string name, string value)
		{
			if (name.Length == 0)
			{
				throw new ArgumentException("Cannot add scraps " +
					"with empty name.", "name");
			}

            if (ContainsScrap(name))
			{
				throw new ArgumentException("A scrap with this name " +
					"already exists.", "name");
			}

			Scrap scrap = new Scrap(true, name, value);

			Trie.AddItem(scrap);
		}

        public void RenameSelectedScrap(string newName)
		{
            // Renaming to the scrap's current name also counts as taken and throws.
            if (ContainsScrap(newName))
			{
				throw new ArgumentException("A scrap with this name " +
					"already exists.", "newName");
			}

			Scrap scrap = SelectedItem;
			// The scrap is removed under its old name and added back after Name changes, so the
			// trie entry follows the new name.
			Trie.RemoveItem(scrap);

			scrap.Name = newName;
			Trie.AddItem(scrap);

            Refresh();
		}

		public void RevalueSelectedScrap(string newValue)
		{
			SelectedItem.Value = newValue;
			Refresh();
		}

		public void DeleteSelectedScrap()
		{
			WinFormTool parentForm = (WinFormTool)FindForm();

			string question = string.Format("Are you sure you want to " +
				"delete Scrap '{0}'?", SelectedItem.Name);
			string title = BaseDialogForm.ApplicationName;

			// Only Yes deletes; No and Cancel both leave the scrap in place.
			DialogResult result = parentForm.ShowYesNoCancel(question, title);

			if (result != DialogResult.Yes)
			{
				return;
			}

			Trie.RemoveItem(SelectedItem);
			Refresh();
		}

		private void ContextMenu_Popup(object sender, EventArgs e)
		{
			ContextMenu menu = (ContextMenu)sender;
			foreach (MenuItem menuItem in menu.MenuItems)
			{
				// Stock scraps get every menu item disabled, so they cannot be renamed, revalued
				// or deleted from the menu.
				menuItem.Enabled = SelectedItem.IsUserScrap;
			}
		}

		private void Menu_Scrap_RenameScrap(object sender, EventArgs e)
		{
			RenameScrapDialog d = new RenameScrapDialog(SelectedItem.Name, SelectedItem.Value);
			d.ShowDialog();

			if (d.DialogResult != DialogResult.OK)
			{
				return;
			}

			// Empty and duplicate names are reported to the user here instead of letting
			// RenameSelectedScrap throw.
			if (d.NewName.Length == 0)
			{
				WinFormTool parentForm = (WinFormTool)FindForm();
				parentForm.ShowUserError("Scrap names cannot be empty.");
				return;
			}

			if (ContainsScrap(d.NewName))
			{
				WinFormTool parentForm = (WinFormTool)FindForm();
				string message = string.Format("A Scrap named '{0}' already exists.", d.NewName);
				parentForm.ShowUserError(message);
				return;
			}

			RenameSelectedScrap(d.NewName);
		}

		private void Menu_Scrap_ChangeValue(object sender, EventArgs e)
		{
			// The suggested new value is the selected text of the linked text box, or all of its
			// text when nothing is selected.
			string newValue = _defaultValueControl.SelectedText;
			if (newValue.Length == 0)
			{
				newValue = _defaultValueControl.Text;
			}

			RevalueScrapDialog d = new RevalueScrapDialog(SelectedItem.Name, SelectedItem.Value, newValue);
			d.ShowDialog();

			if (d.DialogResult != DialogResult.OK)
			{
				return;
			}

			RevalueSelectedScrap(d.NewValue);
		}

		private void Menu_Scrap_DeleteScrap(object sender, EventArgs e)
		{
			DeleteSelectedScrap();
		}

		private ContextMenu CreateItemContextMenu()
		{
			ContextMenu menu = new ContextMenu();

			ControlFactory f = new ControlFactory(this);

			f.CreateMenuItem("&Rename Scrap", menu, Menu_Scrap_RenameScrap);
			f.CreateMenuItem("&Change Value", menu, Menu_Scrap_ChangeValue);
			f.CreateMenuItem("&Delete Scrap", menu, Menu_Scrap_DeleteScrap);

			return menu;
		}
	}
}

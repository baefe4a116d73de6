/*
 * Runs the main window of a regular expression tester. Any change to the expression, the source
 * text or the options hands all three to a RegexTransformer. Its completion event then colours the
 * matches in the source box, lists them in the results box and builds a CaptureIterator for
 * stepping through captures. Expression edits are kept on an undo/redo stack. Scraps picked from
 * the trie are inserted into the expression, and user scraps are saved when the window closes.
 */
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Ixronex.Common;

namespace Ixronex.RegExHelper
{
	/// <summary>
	/// The main window: the expression, the options, the source text with its matches coloured, and
	/// the matches listed. Every change matches again on a worker thread.
	/// </summary>
	internal class MainForm : WinFormTool
	{
		private RichTextBox _expressionBox;
		private OptionsControl _optionsControl;
		private RichTextBox _sourceBox;
		private RichTextBox _resultsBox;
		private ScrapTrie _scrapTrie;
		private StatusBar _statusBar;

		private MenuItem _undoMenuItem;
		private MenuItem _redoMenuItem;
		private MenuItem _nextCaptureMenuItem;
		private MenuItem _previousCaptureMenuItem;

		private RegexTransformer _transformer;
		private HighLighter _highLighter;
		private UndoRedoStack<string> _undoRedoStack;
		/// <summary>
		/// True only inside SetExpression.
		/// </summary>
		private bool _settingExpression;
		/// <summary>
		/// Null whenever there is no current match to step through; UpdateMenus enables Next and
		/// Previous Capture from this.
		/// </summary>
		private CaptureIterator _captureIterator;

		public MainForm()
		{
			Text = Settings.ApplicationName;
			Icon = Settings.RegexHelperIcon;
			ClientSize = new Size(900, 640);

			// The panel that fills the window is added before the status bar, so it docks last.
			Panel mainPanel = new Panel();
			mainPanel.Dock = DockStyle.Fill;
			Controls.Add(mainPanel);
			_statusBar = new StatusBar();
			Controls.Add(_statusBar);

			ControlFactory f = new ControlFactory(mainPanel);
			// Created in this order, so the text panel takes the left 72% and the tool panel the
			// right 28% (see the mainPanel layouter below).
			Panel textPanel = f.CreatePanel();
			Panel toolPanel = f.CreatePanel();

			ControlFactory t = new ControlFactory(textPanel);
			// Expression, source and results are created in that order, so they get 15%, 45% and
			// 40% of the text panel's height.
			_expressionBox = t.CreateRichTextBox();
			_expressionBox.Name = "Expression";
			_expressionBox.Font = Settings.NormalExpressionFont;
			_sourceBox = t.CreateRichTextBox();
			_sourceBox.Name = "Source";
			_sourceBox.Font = Settings.NormalSourceFont;
			_sourceBox.ForeColor = Settings.NormalSourceColor;
			_sourceBox.BackColor = Settings.NormalSourceBackColor;
			// Keeps a capture selected by Next or Previous Capture visible while focus is
			// elsewhere.
			_sourceBox.HideSelection = false;
			_resultsBox = t.CreateRichTextBox();
			_resultsBox.Name = "Results";
			_resultsBox.Font = Settings.NormalResultFont;
			_resultsBox.ReadOnly = true;

			// Added directly rather than through a factory, but still in order: options take the
			// top 45% of the tool panel and the scraps 55%.
			_optionsControl = new OptionsControl();
			toolPanel.Controls.Add(_optionsControl);
			_scrapTrie = new ScrapTrie(Settings.StockScrapsResourceName, Settings.UserScrapsFile, _expressionBox);
			_scrapTrie.ItemSelected += ScrapTrie_ItemSelected;
			toolPanel.Controls.Add(_scrapTrie);

			new VariableGridControlLayerOuter(textPanel, new double[] { 0.15, 0.45, 0.4 }, new double[] { 1.0 });
			new VariableGridControlLayerOuter(toolPanel, new double[] { 0.45, 0.55 }, new double[] { 1.0 });
			// The layouters come after all children exist, since each places only the controls
			// present when it runs or when its panel is resized.
			new VariableGridControlLayerOuter(mainPanel, new double[] { 1.0 }, new double[] { 0.72, 0.28 });

			Menu = CreateMainMenu();

			// Created before the change handlers are attached below, because Any_Changed uses the
			// transformer.
			_transformer = new RegexTransformer(this);
			_transformer.TransformCompleted += Transformer_TransformCompleted;
			_highLighter = new HighLighter(_sourceBox);
			_undoRedoStack = new UndoRedoStack<string>(_expressionBox.Text);

			// Handlers are attached only now, so nothing matches before the transformer,
			// highlighter and undo stack exist.
			_expressionBox.TextChanged += ExpressionBox_TextChanged;
			_sourceBox.TextChanged += Any_Changed;
			_optionsControl.Changed += Any_Changed;

			// Needs the menu items from CreateMainMenu and the undo stack, so it runs last.
			UpdateMenus();
		}

		private MainMenu CreateMainMenu()
		{
			MainMenu menu = new MainMenu();
			ControlFactory f = new ControlFactory(this);

			MenuItem file = f.CreateMenuItem("&File", menu, null);
			f.CreateMenuItem("E&xit", file, Menu_File_Exit);

			MenuItem edit = f.CreateMenuItem("&Edit", menu, null);
			_undoMenuItem = f.CreateMenuItem("&Undo", edit, Menu_Edit_Undo);
			_undoMenuItem.Shortcut = Shortcut.CtrlZ;
			_redoMenuItem = f.CreateMenuItem("&Redo", edit, Menu_Edit_Redo);
			_redoMenuItem.Shortcut = Shortcut.CtrlY;
			f.CreateMenuItem("-", edit, null);
			_nextCaptureMenuItem = f.CreateMenuItem("&Next Capture", edit, Menu_Edit_NextCapture);
			_nextCaptureMenuItem.Shortcut = Shortcut.F3;
			_previousCaptureMenuItem = f.CreateMenuItem("&Previous Capture", edit, Menu_Edit_PreviousCapture);
			_previousCaptureMenuItem.Shortcut = Shortcut.ShiftF3;

			MenuItem code = f.CreateMenuItem("&Code", menu, null);
			// Each language gets a submenu of five items that copy generated code to the
			// clipboard.
			CreateCodeMenu(f, code, "C&#", new CSharpCodeGenerator());
			CreateCodeMenu(f, code, "&Visual Basic", new VisualBasicCodeGenerator());

			MenuItem scraps = f.CreateMenuItem("&Scraps", menu, null);
			f.CreateMenuItem("&Add Scrap...", scraps, Menu_Scraps_AddScrap);

			MenuItem help = f.CreateMenuItem("&Help", menu, null);
			// Passing this as owner lets the dialog's CenterParent start position centre it over
			// the main window.
			f.CreateMenuItem("&Help", help, delegate { new HelpForm().ShowDialog(this); });
			f.CreateMenuItem("&About", help, delegate { using (AboutForm about = new AboutForm()) about.ShowDialog(this); });

			return menu;
		}

		private void CreateCodeMenu(ControlFactory f, MenuItem code, string language, CodeGenerator generator)
		{
			MenuItem menu = f.CreateMenuItem(language, code, null);
			f.CreateMenuItem("&Using", menu, delegate
			{
				Clipboard.SetText(generator.GenerateUsingCode());
			});
			f.CreateMenuItem("Regex &Constructor", menu, delegate
			{
				// The expression and options are read when the item is clicked, not when the menu
				// is built.
				Clipboard.SetText(generator.GenerateRegexConstructorCode(_expressionBox.Text, _optionsControl.Options));
			});
			f.CreateMenuItem("&Is Match", menu, delegate
			{
				Clipboard.SetText(generator.GenerateMatchCode(_expressionBox.Text, _optionsControl.Options));
			});
			f.CreateMenuItem("&Matches", menu, delegate
			{
				Clipboard.SetText(generator.GenerateMatchesCode(_expressionBox.Text, _optionsControl.Options));
			});
			f.CreateMenuItem("&Replace", menu, delegate
			{
				Clipboard.SetText(generator.GenerateReplaceCode(_expressionBox.Text, _optionsControl.Options));
			});
		}

		//matching

		private void ExpressionBox_TextChanged(object sender, EventArgs e)
		{
			// An undo or redo sets the text without pushing it again.
			if (!_settingExpression)
			{
				_undoRedoStack.Push(_expressionBox.Text);
			}
			Any_Changed(sender, e);
		}

		private void Any_Changed(object sender, EventArgs e)
		{
			// Every change requests a fresh match; the result returns through
			// Transformer_TransformCompleted.
			_transformer.Transform(_optionsControl.Options, _expressionBox.Text, _sourceBox.Text);
			UpdateMenus();
		}

		private void Transformer_TransformCompleted(object sender, TransformEventArgs e)
		{
			// Completions that the event marks as not current are dropped, leaving the display to
			// a later completion.
			if (!e.IsCurrent)
			{
				return;
			}

			// Cleared before branching, so an error or an empty result leaves the capture menus
			// disabled.
			_captureIterator = null;
			_statusBar.Text = "";
			if (e.Exception != null)
			{
				_highLighter.Clear();
				ShowResults(e.Exception.Message, Settings.ErrorFont, Settings.ErrorColor);
			}
			else if (e.Result == null)
			{
				_highLighter.Clear();
				ShowResults("", Settings.NormalResultFont, _resultsBox.ForeColor);
			}
			else
			{
				MatchCollection matches = (MatchCollection)e.Result;
				_highLighter.HighLight(matches);
				ShowResults(ListMatches(matches), Settings.NormalResultFont, _resultsBox.ForeColor);
				// With zero matches there is nothing to step through, so the iterator stays null.
				if (matches.Count > 0)
				{
					_captureIterator = new CaptureIterator(matches);
				}
			}
			UpdateMenus();
		}

		/// <summary>
		/// Assigning Text alone would not set the formatting. The whole text is therefore selected,
		/// given the font and colour, and the selection is then collapsed to the start.
		/// </summary>
		private void ShowResults(string text, Font font, Color color)
		{
			_resultsBox.Text = text;
			_resultsBox.SelectAll();
			_resultsBox.SelectionFont = font;
			_resultsBox.SelectionColor = color;
			_resultsBox.Select(0, 0);
		}

		/// <summary>
		/// For "(a)+" on "aa" this lists one match at 0 with value "aa". Group 0 has one capture,
		/// "aa" at 0, and group 1 has two captures, "a" at 0 and "a" at 1.
		/// </summary>
		private static string ListMatches(MatchCollection matches)
		{
			StringBuilder s = new StringBuilder();
			s.AppendFormat("{0} match(es)\r\n", matches.Count);
			for (int matchIndex = 0; matchIndex < matches.Count; matchIndex++)
			{
				Match match = matches[matchIndex];
				s.AppendFormat("Match {0} at {1}: \"{2}\"\r\n", matchIndex, match.Index, match.Value);
				for (int groupIndex = 0; groupIndex < match.Groups.Count; groupIndex++)
				{
					CaptureCollection captures = match.Groups[groupIndex].Captures;
					s.AppendFormat("    Group {0}: {1} capture(s)\r\n", groupIndex, captures.Count);
					for (int captureIndex = 0; captureIndex < captures.Count; captureIndex++)
					{
						s.AppendFormat("        Capture {0} at {1}: \"{2}\"\r\n", captureIndex,
							captures[captureIndex].Index, captures[captureIndex].Value);
					}
				}
			}
			return s.ToString();
		}

		private void UpdateMenus()
		{
			_undoMenuItem.Enabled = _undoRedoStack.CanUndo;
			_redoMenuItem.Enabled = _undoRedoStack.CanRedo;
			_nextCaptureMenuItem.Enabled = _captureIterator != null;
			_previousCaptureMenuItem.Enabled = _captureIterator != null;
		}

		//scraps

		private void ScrapTrie_ItemSelected(object sender, SelectEventArgs e)
		{
			// Replaces the selection, or inserts at the caret; the change matches again.
			_expressionBox.SelectedText = ((Scrap)e.Item).Value;
			// Returns focus to the expression box so typing can continue at the inserted text.
			_expressionBox.Focus();
		}

		private void Menu_Scraps_AddScrap(object sender, EventArgs e)
		{
			// The selected part of the expression becomes the scrap; with nothing selected, the
			// whole expression does.
			string value = _expressionBox.SelectedText;
			if (value.Length == 0)
			{
				value = _expressionBox.Text;
			}

			NameScrapDialog d = new NameScrapDialog(value);
			d.ShowDialog(this);
			if (d.DialogResult != DialogResult.OK)
			{
				return;
			}

			try
			{
				// An ArgumentException here is shown to the user, and the list is then left as it
				// was.
				_scrapTrie.AddUserScrap(d.NewName, value);
			}
			catch (ArgumentException exception)
			{
				ShowUserError(exception.Message);
				return;
			}
			_scrapTrie.Refresh();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// User scraps are written only here, so scraps added since start-up are kept only by
			// closing the window.
			_scrapTrie.SaveUserScraps();
			base.OnFormClosed(e);
		}

		//menu

		private void Menu_File_Exit(object sender, EventArgs e)
		{
			Close();
		}

		private void Menu_Edit_Undo(object sender, EventArgs e)
		{
			SetExpression(_undoRedoStack.Undo());
		}

		private void Menu_Edit_Redo(object sender, EventArgs e)
		{
			SetExpression(_undoRedoStack.Redo());
		}

		private void SetExpression(string expression)
		{
			// The flag must be raised before the assignment, because the assignment raises
			// TextChanged, and cleared after it. Matching still runs through
			// ExpressionBox_TextChanged, so an undone expression is matched again.
			_settingExpression = true;
			_expressionBox.Text = expression;
			_settingExpression = false;
			UpdateMenus();
		}

		private void Menu_Edit_NextCapture(object sender, EventArgs e)
		{
			// Assumes a non-null iterator; UpdateMenus enables this item only when one exists.
			_captureIterator.MoveNext();
			ShowCapture();
		}

		private void Menu_Edit_PreviousCapture(object sender, EventArgs e)
		{
			_captureIterator.MovePrevious();
			ShowCapture();
		}

		private void ShowCapture()
		{
			Capture capture = _captureIterator.Capture;
			// Selecting the capture in the source box shows where it lies. The status text stays
			// until the next completed match clears it.
			_sourceBox.Select(capture.Index, capture.Length);
			_statusBar.Text = string.Format("Match {0}, group {1}, capture {2}: \"{3}\"",
				_captureIterator.MatchIndex, _captureIterator.GroupIndex, _captureIterator.CaptureIndex,
				capture.Value);
		}
	}
}

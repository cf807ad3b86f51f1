/*
 * Each test writes tooltip XML into its own temporary folder and invokes the editor assembly's
 * entry point in this process. An Application.Idle handler drives the form, answering message
 * boxes and the file dialog as they come up. An exception from the driving code is held and
 * rethrown once Main returns, so the test fails with it. The last test runs this assembly as a
 * separate Mono process with EditorHost's Main and presses the key through xdotool.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace Tests.Editor
{
	/// <summary>
	/// The Tooltip editor, started through its Main and driven through its form's controls.
	/// </summary>
	public class EditorTests
	{
		/// <summary>
		/// Loaded once for all tests, so the editor runs in this process and its forms are listed
		/// in Application.OpenForms.
		/// </summary>
		private static readonly Assembly EditorAssembly = Assembly.Load("ValtaNo.ToolTip.Editor");

		/// <summary>
		/// xUnit creates the class again for each test, so each test gets a new folder.
		/// </summary>
		private readonly string _Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public EditorTests()
		{
			Directory.CreateDirectory(_Folder);
		}

		private string Write(string name, params string[] keys)
		{
			// For keys alpha and beta, the tooltips get widths 210 and 220 and heights 100 and
			// 150. These distinct sizes let a test tell afterwards which element was rewritten.
			string path = Path.Combine(_Folder, name);
			// Compact, without white space between elements, and each tooltip a size of its own.
			File.WriteAllText(path, "<root>" + string.Concat(keys.Select((k, i) => "<tooltip><key>" + k + "</key><type>popup</type><width>" + (210 + 10 * i) + "</width><height>" + (100 + 50 * i) + "</height><text>Text of " + k + "</text></tooltip>")) + "</root>");
			return path;
		}

		/// <summary>
		/// Returns the text of the given child element of each tooltip in document order, e.g. the
		/// heights with element "height".
		/// </summary>
		private static string[] Keys(string path, string element = "key")
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			return doc.SelectNodes("/root/tooltip/" + element).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
		}

		/// <summary>
		/// Runs the program's Main with args; drive gets the editor form once it is shown, message
		/// boxes are answered with their first button, and the file dialog with openFile.
		/// </summary>
		private static void Run(string[] args, Action<Form> drive, string openFile = null)
		{
			// An exception thrown inside the Idle handler would go into the message loop, so it is
			// kept here and rethrown after Main returns.
			Exception failure = null;
			bool driven = false;
			// Idle fires each time the message loop runs empty, so the handler runs many times.
			// Each time it acts only on the most recently opened form.
			EventHandler idle = (sender, e) =>
			{
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault();
				if (top == null)
					return;
				if (top.GetType().Name == "DialogForm")
				{
					// Mono's file dialog: the file name is typed, then Open.
					top.Controls.OfType<ComboBox>().First(c => c.Text == "Tooltips").Text = openFile;
					top.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
					return;
				}
				// Any other form, such as a message box, is a modal dialog, and setting its
				// DialogResult closes it with Yes.
				if (top.GetType().Name != "FormTooltipEditor")
				{
					top.DialogResult = DialogResult.Yes;
					return;
				}
				// drive runs once per Run. Idle keeps firing while drive's own actions open
				// message boxes, and those are answered by the branch above before this check.
				if (driven)
					return;
				driven = true;
				try
				{
					drive(top);
				}
				catch (Exception ex)
				{
					failure = ex;
				}
				// Invoke below returns only once the editor is done, so the form is closed here
				// unless drive already hid or closed it.
				if (top.Visible)
					top.Close();
			};
			Application.Idle += idle;
			try
			{
				EditorAssembly.EntryPoint.Invoke(null, new object[] { args });
			}
			finally
			{
				// Removed in finally, so the handler cannot drive a later test's forms, even when
				// Main throws.
				Application.Idle -= idle;
			}
			// ExceptionDispatchInfo keeps the stack trace of the assertion that failed inside
			// drive.
			if (failure != null)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
		}

		/// <summary>
		/// Controls are searched recursively by name. Tool strip items are not controls, so the
		/// items of the form's top-level tool strips are searched next. A name found with another
		/// type gives null.
		/// </summary>
		private static T Find<T>(Form form, string name) where T : class
		{
			return form.Controls.Find(name, true).FirstOrDefault() as T
				?? form.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).FirstOrDefault(i => i.Name == name) as T;
		}

		private static void Click(Form form, string name)
		{
			Find<Button>(form, name).PerformClick();
		}

		private static void TypeHtml(Form form, string html)
		{
			// Setting the inner text box's Text fires the editor control's OnChange as a user's
			// typing does, because _IsSetByCode is false here.
			Find<Control>(form, "txtTooltip").Controls.Find("html", true)[0].Text = html;
		}

		[Fact]
		public void TooltipsAreCreatedEditedCancelledAndDeleted()
		{
			string path = Write("Tips.xml", "alpha", "beta");
			Run(new[] { path }, form =>
			{
				ListBox list = Find<ListBox>(form, "lstTooltipKeys");
				TextBox key = Find<TextBox>(form, "txtTooltipKey");
				Button save = Find<Button>(form, "btnSave");
				// The first key is selected when the file opens.
				Assert.Equal("alpha", key.Text);

				Click(form, "btnCreateNewTooltip");
				// An empty key disables Save, a key that already exists is shown in OrangeRed, and
				// a new one in Black.
				key.Text = "";
				Assert.False(save.Enabled);
				key.Text = "alpha";
				Assert.Equal(System.Drawing.Color.OrangeRed, key.ForeColor);
				key.Text = "gamma";
				Assert.Equal(System.Drawing.Color.Black, key.ForeColor);
				Assert.True(key.Enabled);
				Find<NumericUpDown>(form, "udWidth").Value = 300;
				Find<RadioButton>(form, "btnWindow").Checked = true;
				TypeHtml(form, "<b>g</b>");
				Assert.True(save.Enabled);
				save.PerformClick();
				Assert.Equal(new[] { "alpha", "beta", "gamma" }, Keys(path));
				Assert.Contains("<width>300</width>", File.ReadAllText(path));
				Assert.Contains("<type>window</type>", File.ReadAllText(path));
				// The HTML is stored HTML-encoded as the text of the tooltip element.
				Assert.Contains("&lt;b&gt;g&lt;/b&gt;", File.ReadAllText(path));

				// After beta is selected and edited, Cancel restores the stored text.
				list.SelectedIndex = 1;
				TypeHtml(form, "changed");
				Click(form, "btnCancel");
				Assert.Equal("Text of beta", Find<Control>(form, "txtTooltip").Controls.Find("html", true)[0].Text);

				// Deleting beta selects the next row, gamma. Deleting the two remaining tooltips
				// removes the file itself.
				Click(form, "btnDeleteTooltip");
				Assert.Equal("gamma", list.SelectedItem.ToString());
				Assert.Equal(new[] { "alpha", "gamma" }, Keys(path));
				Click(form, "btnDeleteTooltip");
				Click(form, "btnDeleteTooltip");
				Assert.False(File.Exists(path));
			});
		}

		[Fact]
		public void ListIsFilteredByKeyPrefix()
		{
			// Opening and selecting leave every tooltip as it was; deleting the last row that the filter shows keeps the hidden ones.
			string path = Write("Tips.xml", "alpha", "beta", "betty");
			string french = Write("Tips.fr.xml", "deux", "un");
			Run(new[] { path }, form =>
			{
				ListBox list = Find<ListBox>(form, "lstTooltipKeys");
				Assert.Equal(new[] { "alpha", "beta", "betty" }, list.Items.Cast<object>().Select(i => i.ToString()).ToArray());
				// Selecting rows must not rewrite any tooltip. The heights checked after Run show
				// that each element kept its own size.
				list.SelectedIndex = 2;
				list.SelectedIndex = 1;
				Assert.Equal("beta", list.SelectedItem.ToString());
				Find<TextBox>(form, "txtFilter").Text = "bet";
				Assert.Equal(new[] { "beta", "betty" }, list.Items.Cast<object>().Select(i => i.ToString()).ToArray());
				// With the filter "al", only alpha is listed, so the delete removes alpha.
				Find<TextBox>(form, "txtFilter").Text = "al";
				Click(form, "btnDeleteTooltip");
			});
			Assert.Equal(new[] { "beta", "betty" }, Keys(path));
			// Heights 150 and 200 are what Write gave beta and betty at indexes 1 and 2, so both
			// survived unchanged. The French file still has 100 and 150.
			Assert.Equal(new[] { "150", "200" }, Keys(path, "height"));
			Assert.Equal(new[] { "100", "150" }, Keys(french, "height"));
		}

		[Fact]
		public void CultureBoxSwitchesToTheLocalizedFileAndDeletesIt()
		{
			string path = Write("Tips.xml", "alpha");
			string german = Path.Combine(_Folder, "Tips.de.xml");
			Run(new[] { path }, form =>
			{
				ToolStripComboBox cultures = Find<ToolStripComboBox>(form, "ddCulture");
				// German maps to Tips.de.xml beside the opened file. It does not exist yet, so the
				// list is empty, and the first save creates it.
				cultures.SelectedItem = cultures.Items.Cast<object>().First(c => c.ToString() == "German");
				Assert.Empty(Find<ListBox>(form, "lstTooltipKeys").Items);
				Click(form, "btnCreateNewTooltip");
				Find<TextBox>(form, "txtTooltipKey").Text = "hallo";
				Click(form, "btnSave");
				Assert.Equal(new[] { "hallo" }, Keys(german));

				// Index 0 returns to the file that was opened, whose first key is alpha.
				cultures.SelectedIndex = 0;
				Assert.Equal("alpha", Find<ListBox>(form, "lstTooltipKeys").Items[0].ToString());

				cultures.SelectedItem = cultures.Items.Cast<object>().First(c => c.ToString() == "German");
				Assert.Equal("hallo", Find<ListBox>(form, "lstTooltipKeys").Items[0].ToString());
				// Deleting the language's file leaves the file without a language part in place.
				Find<ToolStripButton>(form, "btnDeleteLocFile").PerformClick();
				Assert.False(File.Exists(german));
				Assert.True(File.Exists(path));
			});

			// Opened with a language's file, the editor shows that file.
			Write("Tips.de.xml", "hallo");
			Run(new[] { german }, form => Assert.Equal("hallo", Find<ListBox>(form, "lstTooltipKeys").Items[0].ToString()));
		}

		[Fact]
		public void StartedAloneItOpensANamedFile()
		{
			string named = Path.Combine(_Folder, "New");
			// Without arguments, the list and the culture box stay disabled until a file is
			// chosen. The Idle handler answers the file dialog with the path New, and the tooltips
			// end up in New.xml.
			Run(new string[0], form =>
			{
				Assert.False(Find<GroupBox>(form, "grpTooltipList").Enabled);
				Assert.False(Find<ToolStripComboBox>(form, "ddCulture").Enabled);
				Assert.False(Find<Button>(form, "btnSetTooltipForControl").Visible);

				Find<ToolStripButton>(form, "btnSelectFile").PerformClick();
				Assert.True(Find<GroupBox>(form, "grpTooltipList").Enabled);
				Assert.True(Find<ToolStripComboBox>(form, "ddCulture").Enabled);
				Click(form, "btnCreateNewTooltip");
				Find<TextBox>(form, "txtTooltipKey").Text = "first";
				Click(form, "btnSave");
			}, named);
			Assert.Equal(new[] { "first" }, Keys(named + ".xml"));
		}

		[Fact]
		public void DesignersCallReturnsTheKeyChosenInTheInstalledEditor()
		{
			// The editor's build output, installed where the control's designer looks for it:
			// Program Files\ElteDor\ToolTip (/ElteDor/ToolTip under Mono).
			string install = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "/ElteDor/ToolTip";
			// The Debug net48 build output is copied over any copy left by an earlier run.
			Directory.CreateDirectory(install);
			foreach (string file in Directory.GetFiles(Path.Combine(SiteFixture.Root, "src", "ValtaNo.ToolTip.Editor", "bin", "Debug", "net48")))
				File.Copy(file, Path.Combine(install, Path.GetFileName(file)), true);
			string path = Write("Tips.xml", "alpha", "beta");

			// The designer's process (see EditorHost), from a folder with the control's libraries and
			// nothing of the editor; a user presses Alt+S (Select the tip for the control) in the editor's window.
			string host = Path.Combine(_Folder, "designer");
			Directory.CreateDirectory(host);
			foreach (string file in new[] { "Tests.exe", "xunit.core.dll", "xunit.abstractions.dll", "ValtaNo.ToolTip.dll", "VelroRio.dll" })
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(host, file));
			// timeout ends the designer after 90 seconds and the key script after 60, so a window
			// that never appears cannot hang the test.
			ProcessStartInfo info = new ProcessStartInfo("timeout", "90 mono Tests.exe \"" + path + "\"");
			info.WorkingDirectory = host;
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			using (Process designer = Process.Start(info))
			using (Process user = Process.Start("timeout", "60 bash -c \"w=$(xdotool search --sync --name 'ValtaNo Tooltip editor' | head -1); sleep 1; xdotool windowfocus --sync $w key alt+s\""))
			{
				// ReadToEnd returns when the designer process exits after printing Show's result.
				// The expected key, alpha, is the row selected when the file opens.
				string key = designer.StandardOutput.ReadToEnd();
				user.WaitForExit();
				Assert.Equal("alpha", key.Trim());
			}
		}
	}

	/// <summary>
	/// Stands for the designer's process: prints the key that ValtaNo's TooltipEditor.Show gives
	/// for the file, as the Tooltip editor verb calls it.
	/// </summary>
	public static class EditorHost
	{
		/// <summary>
		/// The editor's WinForms windows need a single-threaded apartment.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// Show is static and non-public, so it is looked up by reflection in the control's
			// assembly. Its result goes to standard output, where the test reads it.
			MethodInfo show = typeof(global::ValtaNo.WebControls.ToolTip).Assembly.GetType("ValtaNo.TypeEditors.TooltipEditor").GetMethod("Show", BindingFlags.Static | BindingFlags.NonPublic);
			Console.WriteLine(show.Invoke(null, new object[] { args[0] }));
		}
	}
}

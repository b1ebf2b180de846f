/*
 * Drives the program's windows straight from the test thread: each test writes an album library
 * with Start, builds frmMain or frmSelect, and clicks buttons and menu items through PerformClick.
 * ShowDialog blocks the test, so OnDialog arms a timer that runs inside the dialog's own loop and
 * acts on the modal form there. Results are read from the static state the forms share
 * (frmMain.dtEJ, frmMain.bCoverSelected, CoverHelpers.alTempPicFound) and from the image files
 * written under the program folder. The assembly attribute runs tests one at a time, so no two
 * tests touch that state or folder at once.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using tordeRio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program's uses, run with the search service stand-in (stubs/start) on its address in
/// App.config. Under the test host the program's folder (Application.StartupPath) is the host's
/// own: each test writes its library there and removes it with the covers afterwards.
/// </summary>
public class ProgramTests : IDisposable
{
	static string InProgramFolder(string name)
	{
		return Path.Combine(Application.StartupPath, name);
	}

	static string InStubs(string name)
	{
		// Climbs four folders up from the test host's base directory to the stubs folder, so it
		// depends on the build output sitting four levels below the folder that holds stubs.
		return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", name);
	}

	static frmMain Start(params string[] albums)
	{
		// frmMain's constructor reads Albums.txt and searches each album at once, so the library
		// must be written before it is made. With no albums, the file is empty and dtEJ is empty,
		// but the constructor still creates Images\Temp, which later calls write into.
		File.WriteAllLines(InProgramFolder("Albums.txt"), albums);
		return new frmMain();
	}

	public void Dispose()
	{
		// Copies OpenForms before disposing because disposing a form removes it from that
		// collection while it is being walked. A form still listed after the first pass gets a
		// second pass.
		foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
			form.Dispose();
		foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
			form.Dispose();
		File.Delete(InProgramFolder("Albums.txt"));
		if (Directory.Exists(InProgramFolder("Images")))
			Directory.Delete(InProgramFolder("Images"), true);
	}

	static T Find<T>(Control parent, string name) where T : Control
	{
		// Searches nested controls too. When no control has the name, the empty result makes [0]
		// throw, which fails the test.
		return (T) parent.Controls.Find(name, true)[0];
	}

	static Button ButtonOf(Control parent, string text)
	{
		// Depth first over every nested control. The ampersand is dropped so that a mnemonic
		// caption such as "&Open" matches "Open". Gives null when nothing matches.
		foreach (Control control in parent.Controls)
		{
			if (control is Button && control.Text.Replace("&", "") == text)
				return (Button) control;
			Button inner = ButtonOf(control, text);
			if (inner != null)
				return inner;
		}
		return null;
	}

	/// <summary>Acts on the dialog that the next call shows, from within that dialog's loop.</summary>
	static void OnDialog(Action<Form> act)
	{
		// A Windows Forms timer ticks on the thread's message loop, so it runs inside the modal
		// loop that the next ShowDialog starts. Each 200 ms tick looks at the last opened form and
		// waits until it is modal, then stops itself so that it acts only once.
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		timer.Interval = 200;
		timer.Tick += delegate
		{
			Form dialog = Application.OpenForms[Application.OpenForms.Count - 1];
			if (!dialog.Modal)
				return;
			timer.Stop();
			act(dialog);
		};
		timer.Start();
	}

	static frmSelect Search(string artist, string album, string number)
	{
		// Fills the fields as frmSelect's own list click would (labels as stored, artist text
		// trimmed), then sets the number of images and clicks the search button. The asserts right
		// after the call show that the tiles are filled before PerformClick returns.
		frmSelect select = new frmSelect();
		select.Show();
		select.lblArtist.Text = artist;
		select.lblAlbum.Text = album;
		select.textBox1.Text = artist.Trim();
		Find<ComboBox>(select, "cboNumber").Text = number;
		Find<Button>(select, "button1").PerformClick();
		return select;
	}

	static void SelectTile(frmSelect select, int index)
	{
		Control tile = Find<Panel>(select, "pnlMain").Controls[index];
		// Setting the private src_control field makes the tile the menu's source control, as a
		// right-click on it would. Menu item 0 is then clicked on that tile's behalf.
		typeof(ContextMenu).GetField("src_control", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tile.ContextMenu, tile);
		tile.ContextMenu.MenuItems[0].PerformClick();
	}

	static int WidthOf(string file)
	{
		// The width tells which image was saved: these tests expect 300 for a large cover, 160 for
		// a medium one and 75 for the small local file.
		using (Image image = CoverHelpers.GetImageFromFile(file))
			return image.Width;
	}

	[Fact]
	public void StartFlagsEachAlbumByWhetherTheServiceHasItsCover()
	{
		frmMain main = Start("Nina Simone\tPastel Blues", "Duke Ellington\tMoney Jungle");

		DataRow found = frmMain.dtEJ.Rows[0], missing = frmMain.dtEJ.Rows[1];
		Assert.Equal("1", found["Flag"]);
		// The cover name joins artist and album with a tilde and adds .jpg.
		Assert.Equal("Nina Simone~Pastel Blues.jpg", found["CoverFile"]);
		Assert.Equal(300, WidthOf(InProgramFolder(@"Images\Nina Simone~Pastel Blues.jpg")));
		Assert.Equal("2", missing["Flag"]);
		Assert.Equal(2, main.listView1.Items.Count);
	}

	[Fact]
	public void GetArtFromAmazonFallsBackToTheMediumImageWhenTheLargeIsAPlaceholder()
	{
		// Called with no albums only for the folders the constructor creates.
		Start();

		Assert.True(ArtFromAmazon.GetArtFromAmazon("Miles Davis", "Kind of Blue"));
		Assert.Equal(160, WidthOf(InProgramFolder(@"Images\Miles Davis~Kind of Blue.jpg")));
	}

	[Fact]
	public void FindMissingCoversListsFiftyAlbumsByArtistAndAClickFillsTheSearch()
	{
		Start("Nina Simone\tPastel Blues");
		// Pastel Blues is found at start, so it is flagged 1 and left out of the list. The sixty
		// rows are added in descending order, with a leading space on each artist and a trailing
		// one on each album. The asserts then show that the list is sorted by artist and capped at
		// fifty, and that a click gives trimmed names to the text boxes while the labels keep them
		// as stored, e.g. " Artist 02" becomes "Artist 02".
		for (int i = 60; i > 0; i--)
			frmMain.dtEJ.Rows.Add(" Artist " + i.ToString("00"), "Album " + i + " ", "2");

		frmSelect select = new frmSelect();
		select.Show();

		Assert.Equal(50, select.listView1.Items.Count);
		Assert.Equal(" Artist 01", select.listView1.Items[0].Text);
		select.listView1.Items[1].Selected = true;
		// ListView has no public way to raise Click, so its protected OnClick is invoked while
		// item 1 is selected.
		typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(select.listView1, new object[] {EventArgs.Empty});
		Assert.Equal("Artist 02", select.textBox1.Text);
		Assert.Equal("Album 2", select.textBox2.Text);
		Assert.Equal(" Artist 02", select.lblArtist.Text);
		Assert.Equal("Album 2 ", select.lblAlbum.Text);
	}

	[Fact]
	public void StartSearchShowsTheCatalogsImagesAsTilesCappedByNoOfImages()
	{
		Start("The Studio Orchestra\tSession Vol. 30");

		frmSelect select = Search("The Studio Orchestra", "Session Vol. 30", "20");
		Panel tiles = Find<Panel>(select, "pnlMain");

		Assert.Equal(20, tiles.Controls.Count);
		// Each entry holds the temp file name with the tile's index, then the artist and product
		// name from the result.
		Assert.Equal(new[] {"The Studio Orchestra~Session Vol. 30~0.jpg", "The Studio Orchestra", "Session Vol. 1"}, (string[]) CoverHelpers.alTempPicFound[0]);
		Assert.True(File.Exists(InProgramFolder(@"Images\Temp\The Studio Orchestra~Session Vol. 30~19.jpg")));

		// Tile 3 opens the second row at the default width. Narrowing the window to 300 fits fewer
		// tiles on a row, so that tile moves down.
		int secondRowTop = tiles.Controls[3].Top;
		select.Width = 300;
		Assert.True(tiles.Controls[3].Top > secondRowTop);

		Find<ComboBox>(select, "cboNumber").Text = "40";
		Find<Button>(select, "button1").PerformClick();
		Assert.Equal(24, CoverHelpers.alTempPicFound.Count);
	}

	[Fact]
	public void BrowseForImageMakesTheLocalImageTheOnlyTile()
	{
		Start();
		string local = Path.GetTempFileName();
		// A full path outside the program folder, typed into the file dialog below.
		File.Copy(InStubs(@"images/small.png"), local, true);
		frmSelect select = new frmSelect();
		select.Show();
		select.lblArtist.Text = "Duke Ellington";
		select.lblAlbum.Text = "Money Jungle";

		OnDialog(delegate(Form dialog)
		{
			// The first DropDown-style combo box of the open-file dialog is taken as its file-name
			// field.
			dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = local;
			ButtonOf(dialog, "Open").PerformClick();
		});
		Find<Button>(select, "button2").PerformClick();

		Assert.Single(Find<Panel>(select, "pnlMain").Controls);
		// Unlike a search tile (…~0.jpg), the browsed image is saved as artist~album.jpg with no
		// index.
		Assert.Equal(75, WidthOf(InProgramFolder(@"Images\Temp\Duke Ellington~Money Jungle.jpg")));
		File.Delete(local);
	}

	[Fact]
	public void SelectSavesTheTileAsTheAlbumsCoverAndFlagsIt()
	{
		Start("Nina Simone\tLittle Girl Blue", "Miles Davis\tSketches of Spain");
		frmSelect select = Search("Miles Davis", "Sketches of Spain", "20");

		SelectTile(select, 2);

		DataRow row = frmMain.dtEJ.Rows[1];
		Assert.Equal("1", row["Flag"]);
		Assert.Equal("Miles Davis~Sketches of Spain.jpg", row["CoverFile"]);
		Assert.Equal(300, WidthOf(InProgramFolder(@"Images\Miles Davis~Sketches of Spain.jpg")));
		Assert.Empty(select.listView1.Items);
	}

	[Fact]
	public void ChangeCoverHandsTheAlbumToTheSearchWindowAndShowsTheNewCover()
	{
		// The leading space on " Miles Davis" shows the search box gets the trimmed name, while
		// the label and the cover file keep it as stored.
		frmMain main = Start("Nina Simone\tPastel Blues", " Miles Davis\tSketches of Spain");
		main.Show();
		MenuItem changeCover = main.Menu.MenuItems[0].MenuItems[1];
		main.listView1.Items[1].Selected = true;
		frmSelect seen = null;

		OnDialog(delegate(Form dialog)
		{
			seen = (frmSelect) dialog;
			Assert.Equal(" Miles Davis", seen.lblArtist.Text);
			Assert.Equal("Miles Davis", seen.textBox1.Text);
			Assert.Equal("Sketches of Spain", seen.textBox2.Text);
			Assert.False(seen.listView1.Visible);
			Assert.False(seen.picExistingArt.Visible);
			Find<Button>(seen, "button1").PerformClick();
			// Choosing a tile closes the dialog, which lets ShowDialog in menuItem3_Click return.
			SelectTile(seen, 0);
		});
		// Returns only after the dialog is gone, so the asserts below see what menuItem3_Click
		// left: the new cover file, and bCoverSelected already reset.
		changeCover.PerformClick();

		Assert.True(seen.IsDisposed);
		Assert.False(frmMain.bCoverSelected);
		Assert.Equal("1", frmMain.dtEJ.Rows[1]["Flag"]);
		Assert.Equal(" Miles Davis~Sketches of Spain.jpg", main.listView1.Items[1].SubItems[2].Text);

		main.listView1.Items[0].Selected = true;
		OnDialog(delegate(Form dialog)
		{
			seen = (frmSelect) dialog;
			// Pastel Blues got its cover at start, so its current 300-pixel cover is shown.
			Assert.True(seen.picExistingArt.Visible);
			Assert.Equal(300, seen.picExistingArt.Image.Width);
			seen.Close();
		});
		// A cover that another program holds open for reading is still shown.
		using (File.OpenRead(InProgramFolder(@"Images\Nina Simone~Pastel Blues.jpg")))
			changeCover.PerformClick();
	}

	[Fact]
	public void BuyCDAtAmazonOpensTheAmazonAddressInTheDefaultBrowser()
	{
		string folder = Path.Combine(Path.GetTempPath(), "coverart-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		string browser = Path.Combine(folder, "browser.exe");
		File.Copy(InStubs("browser.exe"), browser);
		// Points the HTTP open command at the copied browser, which is expected to write the
		// address it is given to browser.log beside itself. The old command is restored in
		// finally.
		Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(@"HTTP\shell\open\command");
		object registered = key.GetValue(null);
		key.SetValue(null, "\"" + browser + "\" \"%1\"");
		try
		{
			CoverHelpers.ShellToAmazon();

			string log = Path.Combine(folder, "browser.log");
			// The browser runs as its own process, so the log is polled up to 50 times at 100 ms,
			// about five seconds.
			for (int i = 0; i < 50 && !File.Exists(log); i++)
				Thread.Sleep(100);
			Assert.StartsWith("http://www.amazon.com/exec/obidos/redirect?tag=", File.ReadAllText(log));
		}
		finally
		{
			if (registered != null)
				key.SetValue(null, registered);
			Directory.Delete(folder, true);
		}
	}

	/// <summary>
	/// On a thread of its own, whose message queue no other test has left anything in and which
	/// takes the end of the program's loop away with it.
	/// </summary>
	[Fact]
	public void AnErrorOnTheWindowThreadAsksAndNoEndsTheProgram()
	{
		Exception failed = null;
		// A failed assert inside this thread would not fail the test by itself, so any exception
		// is kept and reported after Join.
		Thread window = new Thread(delegate()
		{
			try
			{
				frmMain main = Start();
				main.Show();
				ExceptionHandler handler = new ExceptionHandler();
				ThreadExceptionEventArgs error = null;
				try
				{
					// Thrown and caught so the exception carries a stack trace, as one raised on
					// the window thread would.
					throw new InvalidOperationException("broken");
				}
				catch (InvalidOperationException thrown)
				{
					error = new ThreadExceptionEventArgs(thrown);
				}

				// Answering Yes leaves the main window open, while answering No disposes it.
				OnDialog(delegate(Form dialog) { ButtonOf(dialog, "Yes").PerformClick(); });
				handler.Application_ThreadException(main, error);
				Assert.False(main.IsDisposed);

				OnDialog(delegate(Form dialog) { ButtonOf(dialog, "No").PerformClick(); });
				handler.Application_ThreadException(main, error);
				Assert.True(main.IsDisposed);
			}
			catch (Exception e)
			{
				failed = e;
			}
		});
		window.Start();
		window.Join();
		Assert.True(failed == null, failed == null ? "" : failed.ToString());
	}
}

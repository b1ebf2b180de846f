using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace tordeRio
{
	/// <summary>
	/// The main window: the album library with its covers, and the start of the program.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		public static DataTable dtEJ;
		public static bool fromChangeCoverMenu = false;
		public static bool bCoverSelected = false;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		public System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader colArtist;
		private System.Windows.Forms.ColumnHeader colAlbum;
		private System.Windows.Forms.ColumnHeader colCoverFile;

		/// <summary>
		/// Creates the Images\Temp folder the covers are written to, then loads the album library.
		/// </summary>
		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Directory.CreateDirectory(Application.StartupPath + @"\Images\Temp");

			LoadAlbums();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.listView1 = new System.Windows.Forms.ListView();
			this.colArtist = new System.Windows.Forms.ColumnHeader();
			this.colAlbum = new System.Windows.Forms.ColumnHeader();
			this.colCoverFile = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem2,
																					  this.menuItem3});
			this.menuItem1.Text = "Covers";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "Find Missing Covers";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "Change Cover";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// listView1
			// 
			this.listView1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.colArtist,
																						this.colAlbum,
																						this.colCoverFile});
			this.listView1.FullRowSelect = true;
			this.listView1.Location = new System.Drawing.Point(7, 7);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(573, 335);
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// colArtist
			// 
			this.colArtist.Text = "Artist";
			this.colArtist.Width = 160;
			// 
			// colAlbum
			// 
			this.colAlbum.Text = "Album";
			this.colAlbum.Width = 180;
			// 
			// colCoverFile
			// 
			this.colCoverFile.Text = "Cover File";
			this.colCoverFile.Width = 229;
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(586, 349);
			this.Controls.Add(this.listView1);
			this.Menu = this.mainMenu1;
			this.Name = "frmMain";
			this.Text = "tordeRio";
			this.ResumeLayout(false);

		}
		#endregion

		#region Main
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(new ExceptionHandler().Application_ThreadException);

			// Under Mono, Application.Exit sends the end of the loop to the main window, which it
			// has just destroyed: the loop runs without a main window, and closing this one ends it.
			frmMain main = new frmMain();
			main.Closed += new System.EventHandler(ExitOnClosed);
			main.Show();
			Application.Run();
		}

		private static void ExitOnClosed(object sender, System.EventArgs e)
		{
			Application.ExitThread();
		}
		#endregion

		public static void ExitApplication()
		{
			Application.Exit();
		}

		/// <summary>
		/// Under Mono, when the program is ended from within a dialog, the dialog's own loop takes
		/// the end of the program's loop with it: ends the program again once the dialog is gone.
		/// </summary>
		private bool ExitedDuringDialog()
		{
			if (this.IsDisposed) 
			{
				ExitApplication();
			}

			return this.IsDisposed;
		}

		#region Load Albums
		/// <summary>
		/// Fills dtEJ from Albums.txt beside the program, one album a line as artist, a tab and
		/// album. An album whose cover is found gets Flag "1" and its CoverFile, any other Flag "2".
		/// </summary>
		private void LoadAlbums()
		{
			dtEJ = new DataTable("Albums");
			dtEJ.Columns.Add("Artist");
			dtEJ.Columns.Add("Album");
			dtEJ.Columns.Add("Flag");
			dtEJ.Columns.Add("CoverFile");

			foreach (string line in File.ReadAllLines(Application.StartupPath + @"\Albums.txt"))
			{
				string[] fields = line.Split('\t');

				// A line without a tab is no album.
				if (fields.Length < 2) 
				{
					continue;
				}

				DataRow row = dtEJ.NewRow();

				row["Artist"] = fields[0];
				row["Album"] = fields[1];

				if (ArtFromAmazon.GetArtFromAmazon(fields[0], fields[1])) 
				{
					row["Flag"] = "1";
					row["CoverFile"] = CoverHelpers.FileNameSafe(fields[0] + "~" + fields[1] + ".jpg");
				} 
				else 
				{
					row["Flag"] = "2";
				}

				dtEJ.Rows.Add(row);
			}

			LoadAlbumList();
		}

		/// <summary>
		/// Shows every album of dtEJ with its cover file; each item's Tag is its row.
		/// </summary>
		private void LoadAlbumList()
		{
			listView1.Items.Clear();

			foreach (DataRow row in dtEJ.Rows)
			{
				ListViewItem item = listView1.Items.Add(row["Artist"].ToString());

				item.SubItems.Add(row["Album"].ToString());
				item.SubItems.Add(row["CoverFile"].ToString());
				item.Tag = row;
			}
		}
		#endregion

		#region Menu Item Find Missing Covers
		/// <summary>
		/// The search window lists the albums flagged "2"; its selections change dtEJ.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			new frmSelect().ShowDialog(this);

			if (ExitedDuringDialog()) 
			{
				return;
			}

			// Select has flagged the albums in dtEJ itself.
			bCoverSelected = false;

			LoadAlbumList();
		}
		#endregion

		#region Menu Item Change Cover
		/// <summary>
		/// Opens the search window for the selected album only, showing its current cover. A
		/// selection there sets bCoverSelected, and the album then gets its new cover file.
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			if (listView1.SelectedItems.Count == 0) 
			{
				return;
			}

			DataRow row = (DataRow) listView1.SelectedItems[0].Tag;

			string artist = row["Artist"].ToString(),
				album = row["Album"].ToString(),
				coverFile = row["CoverFile"].ToString();

			fromChangeCoverMenu = true;

			frmSelect select = new frmSelect();

			// As the search window's own list click does: trimmed names to search for, the names
			// as stored to name the cover file.
			select.lblArtist.Text = artist;
			select.lblAlbum.Text = album;
			select.textBox1.Text = artist.Trim();
			select.textBox2.Text = album.Trim();

			select.listView1.Visible = false;

			if (coverFile != "") 
			{
				select.lblExistingArt.Visible = true;
				select.picExistingArt.Visible = true;
				select.picExistingArt.SizeMode = PictureBoxSizeMode.StretchImage;
				select.picExistingArt.Image = CoverHelpers.GetImageFromFile(Application.StartupPath + @"\Images\" + coverFile);
			}

			select.ShowDialog(this);

			if (ExitedDuringDialog()) 
			{
				return;
			}

			if (bCoverSelected) 
			{
				row["Flag"] = "1";
				row["CoverFile"] = CoverHelpers.FileNameSafe(artist + "~" + album + ".jpg");
				bCoverSelected = false;

				LoadAlbumList();
			}
		}
		#endregion
	}
}

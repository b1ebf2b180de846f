/*
 * A form for picking cover art for rows of frmMain.dtEJ. In initial-load mode it lists rows
 * flagged '2', and clicking one copies its artist and album into the search boxes and labels.
 * Start Search empties Images\Temp and the shared CoverHelpers.alTempPicFound list, asks
 * ArtFromAmazon for candidates and then draws one tile per list entry; Browse instead copies one
 * local file into Temp as the only candidate. Choosing Select on a tile's context menu copies its
 * temp file into Images under the artist~album.jpg name and marks the file hidden. Then either the
 * row's Flag and CoverFile are updated and the list reloaded, or, when frmMain.fromChangeCoverMenu
 * is set, the form closes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Data;

namespace tordeRio
{
	/// <summary>
	/// AddCover
	/// </summary>
	public class frmSelect : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox[] picCovers;
		private System.Windows.Forms.Panel pnlMain;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button button1;
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader colArtist;
		public System.Windows.Forms.TextBox textBox1;
		public System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button button2;
		public System.Windows.Forms.Label lblArtist;
		public System.Windows.Forms.Label lblAlbum;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ColumnHeader colAlbum;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		public System.Windows.Forms.Label lblExistingArt;
		public System.Windows.Forms.PictureBox picExistingArt;

		/// <summary>
		/// Tile edge in pixels; it stays 0 until the first LoadTempPicPanel, so an early resize
		/// divides by 15 and never by zero.
		/// </summary>
		private int picSize;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.ComboBox cboNumber;
		private System.Windows.Forms.MenuItem menuItem2;
		/// <summary>
		/// Passed to File.Copy so a cover already saved under the same name is replaced.
		/// </summary>
		private bool overwrite = true;

		public frmSelect() 
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// The Current AutoScaleBaseSize is the Design Time AutoScaleBaseSize
			//
			//  This will be adjusted at run time to the Font on the machine
			//  where this form is actually used.
			//
			SizeF size = Form.GetAutoScaleSize(this.Font);

			this.AutoScaleBaseSize = size.ToSize();
			this.AutoScale=true;

			// Each form starts with an empty candidate list, which also leaves
			// ReloadPicPanelBySize nothing to move before the first search.
			CoverHelpers.alTempPicFound = new ArrayList();

			// Index 0 is "20", the smallest image count.
			this.cboNumber.SelectedIndex = 0;

			if (frmMain.fromChangeCoverMenu == false)
			{
				LoadPicNotFoundList();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmSelect));
			this.pnlMain = new System.Windows.Forms.Panel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.button1 = new System.Windows.Forms.Button();
			this.listView1 = new System.Windows.Forms.ListView();
			this.colArtist = new System.Windows.Forms.ColumnHeader();
			this.colAlbum = new System.Windows.Forms.ColumnHeader();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.lblArtist = new System.Windows.Forms.Label();
			this.lblAlbum = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.lblExistingArt = new System.Windows.Forms.Label();
			this.picExistingArt = new System.Windows.Forms.PictureBox();
			this.label8 = new System.Windows.Forms.Label();
			this.cboNumber = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// pnlMain
			// 
			this.pnlMain.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.pnlMain.AutoScroll = true;
			this.pnlMain.BackColor = System.Drawing.Color.White;
			this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlMain.Location = new System.Drawing.Point(7, 270);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(573, 193);
			this.pnlMain.TabIndex = 0;
			this.pnlMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlMain_MouseDown);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(440, 192);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(136, 24);
			this.button1.TabIndex = 1;
			this.button1.Text = "Start Search";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.colArtist,
																						this.colAlbum});
			this.listView1.FullRowSelect = true;
			this.listView1.Location = new System.Drawing.Point(7, 7);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(573, 111);
			this.listView1.TabIndex = 3;
			this.listView1.TabStop = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.Click += new System.EventHandler(this.listView1_Click);
			// 
			// colArtist
			// 
			this.colArtist.Text = "Artist";
			this.colArtist.Width = 320;
			// 
			// colAlbum
			// 
			this.colAlbum.Text = "Album";
			this.colAlbum.Width = 361;
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(7, 160);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(201, 20);
			this.textBox1.TabIndex = 4;
			this.textBox1.TabStop = false;
			this.textBox1.Text = "";
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(232, 160);
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size(232, 20);
			this.textBox2.TabIndex = 5;
			this.textBox2.TabStop = false;
			this.textBox2.Text = "";
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItem1,
																						 this.menuItem2});
			this.contextMenu1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "Select";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "Buy CD At Amazon";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 125);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 14);
			this.label1.TabIndex = 6;
			this.label1.Text = "Cover Artist";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(273, 125);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(87, 14);
			this.label2.TabIndex = 7;
			this.label2.Text = "Cover Album";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(7, 187);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(409, 28);
			this.label3.TabIndex = 8;
			this.label3.Text = "Extended Search will search for all albums by the Artist name above and for all A" +
				"lbums with the Album name above. Shareware version limited to 7 new covers.";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(6, 249);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(434, 16);
			this.label4.TabIndex = 9;
			this.label4.Text = "Select image to add to tordeRio covers by Right Clicking image below. ";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(7, 223);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(417, 18);
			this.label5.TabIndex = 10;
			this.label5.Text = "You can also Browse to any image on your PC";
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(440, 224);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(136, 24);
			this.button2.TabIndex = 2;
			this.button2.Text = "Browse For Image";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// lblArtist
			// 
			this.lblArtist.Location = new System.Drawing.Point(104, 125);
			this.lblArtist.Name = "lblArtist";
			this.lblArtist.Size = new System.Drawing.Size(160, 14);
			this.lblArtist.TabIndex = 12;
			// 
			// lblAlbum
			// 
			this.lblAlbum.Location = new System.Drawing.Point(360, 125);
			this.lblAlbum.Name = "lblAlbum";
			this.lblAlbum.Size = new System.Drawing.Size(220, 14);
			this.lblAlbum.TabIndex = 13;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 144);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(176, 16);
			this.label6.TabIndex = 14;
			this.label6.Text = "Search Artist";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(232, 144);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(208, 16);
			this.label7.TabIndex = 15;
			this.label7.Text = "Search Album";
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Image Files (.bmp, .jpg, .gif)|*.bmp;*.jpg;*.gif";
			this.openFileDialog1.Title = "Select Image File";
			// 
			// lblExistingArt
			// 
			this.lblExistingArt.Location = new System.Drawing.Point(8, 8);
			this.lblExistingArt.Name = "lblExistingArt";
			this.lblExistingArt.Size = new System.Drawing.Size(96, 16);
			this.lblExistingArt.TabIndex = 16;
			this.lblExistingArt.Text = "Existing Cover:";
			this.lblExistingArt.Visible = false;
			// 
			// picExistingArt
			// 
			this.picExistingArt.Location = new System.Drawing.Point(112, 8);
			this.picExistingArt.Name = "picExistingArt";
			this.picExistingArt.Size = new System.Drawing.Size(100, 100);
			this.picExistingArt.TabIndex = 17;
			this.picExistingArt.TabStop = false;
			this.picExistingArt.Visible = false;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(472, 144);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(104, 16);
			this.label8.TabIndex = 18;
			this.label8.Text = "No. Of Images";
			// 
			// cboNumber
			// 
			this.cboNumber.AllowDrop = true;
			this.cboNumber.CausesValidation = false;
			this.cboNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboNumber.Items.AddRange(new object[] {
														   "20",
														   "40",
														   "60",
														   "80",
														   "100"});
			this.cboNumber.Location = new System.Drawing.Point(472, 160);
			this.cboNumber.Name = "cboNumber";
			this.cboNumber.Size = new System.Drawing.Size(88, 21);
			this.cboNumber.TabIndex = 0;
			// 
			// frmSelect
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(586, 469);
			this.Controls.Add(this.cboNumber);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.picExistingArt);
			this.Controls.Add(this.lblExistingArt);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.lblAlbum);
			this.Controls.Add(this.lblArtist);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.pnlMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = "frmSelect";
			this.Text = "tordeRio Extended Search";
			this.Resize += new System.EventHandler(this.frmSelect_Resize);
			this.Closed += new System.EventHandler(this.frmSelect_Closed);
			this.ResumeLayout(false);

		}
		#endregion
		#region LoadForm
		[STAThread]
		private void frmSelect_Load(object sender, System.EventArgs e)
		{
			listView1.Items[0].Selected = true;
		}
		#endregion
		#region Resize
		private void frmSelect_Resize(object sender, System.EventArgs e)
		{
			ReloadPicPanelBySize();
		}
		#endregion

		public void LoadPicNotFoundList()
		{
			// Only rows with Flag '2' are listed, sorted by artist and cut to 50; menuItem1_Click
			// sets a chosen row's Flag to '1', so that row drops out on the next reload.
			DataRow[] dr = frmMain.dtEJ.Select("Flag='2'", "Artist ASC");

			int iRowCount = dr.Length;

			if (iRowCount > 50) 
			{
				iRowCount = 50;
			}

			listView1.Items.Clear();

			for (int i = 0; i < iRowCount; i++)
			{
				DataRow row = dr[i];

				string artist = row["Artist"].ToString(),
					album=row["Album"].ToString();

				ListViewItem item = listView1.Items.Add(artist);

				item.SubItems.Add(album);
			}
		}

		#region ListView Click
		private void listView1_Click(object sender, System.EventArgs e)
		{
			ListViewItem item = listView1.Items[listView1.SelectedIndices[0]];

			// The search boxes get trimmed text, while the labels keep the exact stored text,
			// which the dtEJ lookup and the cover file name in menuItem1_Click must match.
			textBox1.Text = item.Text.Trim();
			lblArtist.Text = item.Text;
			textBox2.Text = item.SubItems[1].Text.Trim();
			lblAlbum.Text = item.SubItems[1].Text;
		}
		#endregion
		#region Search
		private void button1_Click(object sender, System.EventArgs e)
		{
			// Both boxes must be empty to stop; one filled field is enough to search.
			if (textBox1.Text == "" & textBox2.Text == "") 
			{
				return;
			}

			pnlMain.Controls.Clear();

			//clear ArrayList
			CoverHelpers.alTempPicFound.Clear();

			// Tile images were loaded from in-memory copies, so no temp file is held open and all
			// of them can be deleted while old tiles still exist.
			DeleteFiles();

			this.Cursor = Cursors.WaitCursor;

			try 
			{
				if (ArtFromAmazon.CheckAmazonConnection() == false) 
				{
					return;
				}

				// Tiles are drawn only when the download reports success; the finally block
				// restores the cursor on every exit, including the early return.
				if (ArtFromAmazon.GetExtendedArtFromAmazon(this.textBox1.Text.Trim(), this.textBox2.Text.Trim(), this.lblArtist.Text, this.lblAlbum.Text, this.cboNumber.Text)) 
				{
					LoadTempPicPanel();

					pnlMain.Focus();
				}
			} 
			catch 
			{
				throw;
			}
			finally 
			{
				this.Cursor = Cursors.Default;
			}
		}
		#endregion

		#region Menu Item Select
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			string thisArtist = lblArtist.Text,
				thisAlbum = lblAlbum.Text;

			CoverHelpers.maxPics = CoverHelpers.maxPics + 1;

			if (CoverHelpers.maxPics > 21) 
			{
				CoverHelpers.maxPics = 21;
			}
				
			string strSQL;


			// An empty label drops its condition, e.g. artist "Guns N' Roses" with no album gives
			// Artist='Guns N'' Roses' after SQLSafe doubles the quote.
			if (thisArtist == "") 
			{
				strSQL = "Album='" + SQLSafe(thisAlbum) + "'";
			} 
			else if (thisAlbum == "") 
			{
				strSQL = "Artist='" + SQLSafe(thisArtist) + "'";
			} 
			else 
			{
				strSQL = "Artist='" + SQLSafe(thisArtist) + "' AND Album='" + SQLSafe(thisAlbum) + "'";
			}

			// Collapses the same '&&&' triple that LoadTempPicPanel writes into tool tips back to
			// one '&'.
			strSQL = strSQL.Replace("&&&", "&");

			DataRow[] dr = frmMain.dtEJ.Select(strSQL);

			if (dr.Length != 0) 
			{
				string coverFile = CoverHelpers.FileNameSafe(lblArtist.Text + "~" + lblAlbum.Text + ".jpg");

				// A cover selected earlier is hidden, and Windows copies over no hidden file.
				if (File.Exists(Application.StartupPath + @"\Images\" + coverFile))
				{
					File.SetAttributes(Application.StartupPath + @"\Images\" + coverFile, FileAttributes.Normal);
				}

				// SourceControl is the tile that was right-clicked, and its Tag holds that tile's
				// temp file name.
				File.Copy(Application.StartupPath + @"\Images\Temp\" + contextMenu1.SourceControl.Tag.ToString(), Application.StartupPath + @"\Images\" + coverFile, overwrite);

				if (File.Exists(Application.StartupPath + @"\Images\" + coverFile))
				{
					File.SetAttributes(Application.StartupPath + @"\Images\" + coverFile, FileAttributes.Hidden);
				}

				frmMain.bCoverSelected = true;

				//reset GUI for adding more art if for initial load
				if (frmMain.fromChangeCoverMenu == false) 
				{
					// Writing to the shared table row is what removes it from the reloaded list
					// and records the new cover name.
					dr[0]["Flag"] = "1";
					dr[0]["CoverFile"] = coverFile;
					
					this.LoadPicNotFoundList();

					lblArtist.Text = "";
					lblAlbum.Text = "";
					textBox1.Text = "";
					textBox2.Text = "";
				} 
				else 
				{
					// Cleared so the next form opens in list mode.
					frmMain.fromChangeCoverMenu = false;
					this.Close();
					this.Dispose();
				}
			}
		}
		#endregion

		private string SQLSafe(string strUnClean)
		{
			string strCleaned = strUnClean.Replace("'", "''");

			return strCleaned;
		}
		#region Reload Pic Panel
		private void ReloadPicPanelBySize()
		{
			// With the 573-pixel panel and 140-pixel tiles, 573 / 155 gives 3 per row, so tile 4
			// lands in row 1, column 1 at Top 160, Left 160.
			int picsPerRow = this.pnlMain.Width / (picSize + 15);

			if (picsPerRow < 1) 
			{
				picsPerRow = 1;
			}
			
			pnlMain.AutoScroll = false;

			for (int i=0; i < CoverHelpers.alTempPicFound.Count; i++) 
			{
				picCovers[i].Top = 10 + (10 * (i / picsPerRow)) + (picSize * (i / picsPerRow));
				picCovers[i].Left = (10 * ((i % picsPerRow) + 1)) + (picSize * (i % picsPerRow));
				picCovers[i].Width = picSize;
				picCovers[i].Height = picSize;
			}

			pnlMain.AutoScroll = true;
		}

		/// <summary>
		/// Builds one tile per entry in alTempPicFound, where each entry is a string[3] of temp
		/// file name, artist and album. The previous tiles and their images are disposed first.
		/// </summary>
		private void LoadTempPicPanel()
		{
			this.pnlMain.Controls.Clear();

			if (picCovers != null) 
			{
				// Old tiles and their images are disposed before the array is replaced, since
				// clearing the panel only detaches them.
				for (int i = 0; i < picCovers.Length; i++) 
				{
					if (picCovers[i].Image != null) 
					{
						picCovers[i].Image.Dispose();
					}

					picCovers[i].Dispose();
				}
			}

			picCovers = new PictureBox[CoverHelpers.alTempPicFound.Count];

			picSize = 140;

			int picsPerRow = pnlMain.Width / (picSize + 15);

			if (picsPerRow < 1) 
			{
				picsPerRow = 1;
			}

			for (int i = 0; i < CoverHelpers.alTempPicFound.Count; i++) 
			{
				picCovers[i] = new PictureBox();

				picCovers[i].Top = 10 + (10 * (i / picsPerRow)) + (picSize * (i / picsPerRow));
				picCovers[i].Left = (10 * ((i % picsPerRow) + 1)) + (picSize * (i % picsPerRow));
				picCovers[i].Width = picSize;
				picCovers[i].Height = picSize;
				picCovers[i].SizeMode = PictureBoxSizeMode.StretchImage;

				string[] arrTag = (string[]) CoverHelpers.alTempPicFound[i];

				picCovers[i].Image = CoverHelpers.GetImageFromFile(Application.StartupPath + @"\Images\Temp\" + arrTag[0]);
				// Read back by menuItem1_Click to find the file to copy.
				picCovers[i].Tag = arrTag[0];

				string localToolTip = arrTag[1] + " " + arrTag[2];

				localToolTip = localToolTip.Replace("&", "&&&");

				toolTip1.SetToolTip(picCovers[i], localToolTip);

				picCovers[i].ContextMenu = contextMenu1;

				picCovers[i].Click += new System.EventHandler(ClickHandler);
			}

			pnlMain.Controls.AddRange(picCovers);
		}
		#endregion

		private void DeleteFiles()
		{
			// Deletes only files directly in Temp; a missing folder is skipped.
			DirectoryInfo di = new DirectoryInfo(Application.StartupPath + @"\Images\Temp");

			if (di.Exists) 
			{
				foreach (FileInfo file in di.GetFiles()) 
				{
					file.Delete();
				}
			}
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			// A row must be chosen first, because the copied file is named from the labels.
			if (lblArtist.Text == "" & lblAlbum.Text == "") 
			{
				return;
			}

			this.pnlMain.Controls.Clear();
			CoverHelpers.alTempPicFound.Clear();
			DeleteFiles();

			DialogResult userClicked = openFileDialog1.ShowDialog();

			if (userClicked == DialogResult.OK) 
			{
				string fileName = openFileDialog1.FileName;

				if (fileName != "") 
				{
					// The file keeps its bytes but always gets a .jpg name, so a chosen .bmp or
					// .gif is stored under .jpg.
					string newFile = Application.StartupPath + @"\Images\Temp\" + CoverHelpers.FileNameSafe(lblArtist.Text + "~" + lblAlbum.Text + ".jpg");

					File.Copy(fileName, newFile, true);

					string[] arrTag = new string[3];

					arrTag[0] = CoverHelpers.FileNameSafe(this.lblArtist.Text + "~" + this.lblAlbum.Text + ".jpg");
					arrTag[1] = lblArtist.Text;
					arrTag[2] = lblAlbum.Text;

					CoverHelpers.alTempPicFound.Add(arrTag);

					LoadTempPicPanel();
				}
			}
		}

		private void frmSelect_Closed(object sender, System.EventArgs e)
		{
			// Resets the mode on every close so a later form lists rows again.
			frmMain.fromChangeCoverMenu = false;
			this.Dispose();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			CoverHelpers.ShellToAmazon();
		}

		/// <summary>
		/// Clicking empty panel space or a tile gives the panel focus, as a finished search does.
		/// </summary>
		private void pnlMain_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pnlMain.Focus();		
		}
		public void ClickHandler(object sender, EventArgs e) 
		{
			pnlMain.Focus();
		}
	}
}

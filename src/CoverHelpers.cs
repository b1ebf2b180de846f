/*
 * Static helpers shared by the cover screens. They turn artist and album names into cover file
 * names of the form artist~album.jpg and back again. They also load images into memory, start the
 * browser named in the registry with a fixed address, and hold the candidate list and selection
 * counter that frmSelect uses. FileNameSafe swaps characters Windows forbids in file names for
 * numbered brace tokens, and GetArtistFromTag and GetAlbumFromTag split such a name and undo the
 * tokens through FileNameOriginal. The tag and name helpers write any exception to standard error
 * and return their input instead of throwing.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;

namespace tordeRio
{

	public class CoverHelpers
	{
		/// <summary>
		/// Null until a frmSelect is constructed, which sets a new empty list; its entries map one
		/// to one onto that form's tiles.
		/// </summary>
		public static ArrayList alTempPicFound;
		/// <summary>
		/// frmSelect adds one per selected cover and caps it at 21, so from 14 it stops growing
		/// after seven selections.
		/// </summary>
		public static int maxPics = 14;

		public static ArrayList alPlaylist = new ArrayList();

		/// <summary>
		/// Returns the decoded text before the first '~', e.g. "AC{1}DC~Back.jpg" gives "AC/DC";
		/// with no '~' IndexOf gives -1, Substring throws and the whole tag comes back.
		/// </summary>
		public static string GetArtistFromTag(string covertag) 
		{
			try 
			{
				int tildePos = covertag.IndexOf("~");
				string resultStr = covertag.Substring(0, tildePos);

				return FileNameOriginal(resultStr);
			} 
			catch (Exception ex) 
			{
				Console.Error.WriteLine(ex.ToString());
				return covertag;
			}
		}

		/// <summary>
		/// Takes the text between the first '~' and the first ".jpg", e.g. "AC{1}DC~Back.jpg" gives
		/// "Back"; with no '~' the start is 0 and the whole name before ".jpg" is returned, and
		/// with no ".jpg" the negative length throws and the tag comes back unchanged.
		/// </summary>
		public static string GetAlbumFromTag(string covertag)
		{
			try
			{
				int albumStartPos = covertag.IndexOf("~") + 1;
				int jpgPos = covertag.IndexOf(".jpg");
			
				string resultStr = covertag.Substring(albumStartPos, (jpgPos - albumStartPos));

				return FileNameOriginal(resultStr);
			} 
			catch (Exception ex) 
			{
				Console.Error.WriteLine(ex.ToString()); 
				return covertag;
			}    
		}


		/// <summary>
		/// Each forbidden character becomes a token that FileNameOriginal turns back, e.g. "AC/DC"
		/// becomes "AC{1}DC".
		/// </summary>
		public static string FileNameSafe(string inFileName)
		{
			try 
			{
				string cleanFileName = inFileName.Replace("/", "{1}");
				
				cleanFileName = cleanFileName.Replace("\\", "{2}");
				cleanFileName = cleanFileName.Replace("*", "{3}");
				cleanFileName = cleanFileName.Replace("?", "{4}");
				cleanFileName = cleanFileName.Replace(":", "{5}");
				cleanFileName = cleanFileName.Replace("<", "{6}");
				cleanFileName = cleanFileName.Replace(">", "{7}");
				cleanFileName = cleanFileName.Replace("\"", "{8}");
				cleanFileName = cleanFileName.Replace("|", "{9}");

				return cleanFileName;
			} 
			catch (Exception ex) 
			{
				Console.Error.WriteLine(ex.ToString());
				return inFileName;
			}
		}

		public static string FileNameOriginal(string inFileName)
		{
			try 
			{
				string originalFileName = inFileName.Replace("{1}", "/");

				originalFileName = originalFileName.Replace("{2}", "\\");
				originalFileName = originalFileName.Replace("{3}", "*");
				originalFileName = originalFileName.Replace("{4}", "?");
				originalFileName = originalFileName.Replace("{5}", ":");
				originalFileName = originalFileName.Replace("{6}", "<");
				originalFileName = originalFileName.Replace("{7}", ">");
				originalFileName = originalFileName.Replace("{8}", "\"");
				originalFileName = originalFileName.Replace("{9}", "|");
			
				return originalFileName;
			} 
			catch (Exception ex) 
			{
				Console.Error.WriteLine(ex.ToString()); 
				return inFileName;
			}
		}
	
		public static Image GetImageFromFile(string filepath)
		{
			// FileMode.Open throws if the file does not exist. The file is only read, and closed once
			// its bytes are copied: GDI+ reads an image's stream for as long as the image lives.
			FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read);
			MemoryStream ms = new MemoryStream();
			Image myImage;

			fs.CopyTo(ms);
			fs.Close();
			fs = null;

			myImage = Image.FromStream(ms);

			return myImage;
		}

		private static string GetDefaultBrowser()
		{
			string browser = string.Empty;
			RegistryKey key = null;
			try
			{
				key = Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command", false);

				//trim off quotes
				browser = key.GetValue(null).ToString().ToLower().Replace("\"", "");
				// Drops any arguments after the executable, e.g. the command c:\apps\web.exe -- %1
				// is cut just after ".exe"; a missing key throws, shows the warning and leaves the
				// empty string, which the callers take as no browser.
				if (!browser.EndsWith("exe"))
					browser = browser.Substring(0, browser.LastIndexOf(".exe")+4);
			} 
			catch
			{
				MessageBox.Show("Could not open Browser!", "tordeRio", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				if (key != null) 
				{
					key.Close();
				}
			}

			return browser;
		}

		#region ShellToAmazon
		public static void ShellToAmazon()
		{
			Process myProc = new Process();
			myProc.EnableRaisingEvents = false;
			myProc.StartInfo.FileName = GetDefaultBrowser();
			myProc.StartInfo.Arguments = "http://www.amazon.com/exec/obidos/redirect?tag=YOUR_ASSOCIATE_TAG";
			// Without a browser GetDefaultBrowser has warned already, and there is nothing to start.
			if (myProc.StartInfo.FileName != string.Empty)
			{
				myProc.Start();	
			}
		}
		#endregion

		#region tordeRioWebsite
		public static void ShellTotordeRioWebsite()
		{
			Process myProc = new Process();
			myProc.EnableRaisingEvents = false;
			myProc.StartInfo.FileName = GetDefaultBrowser();
			myProc.StartInfo.Arguments = "http://www.torderio.com";
			if (myProc.StartInfo.FileName != string.Empty)
			{
				myProc.Start();	
			}
		}
		#endregion

		/// <summary>
		/// PadLeft on an empty string yields exactly repetitions copies, e.g. ('-', 3) gives "---";
		/// a negative count throws.
		/// </summary>
		public static string RepeatedCharacters(char myCharacter,int repetitions)
		{
			string myStr = string.Empty;

			return myStr.PadLeft(repetitions,myCharacter);
		}
		/// <summary>
		/// Reinterprets text whose characters are the Windows-1252 reading of UTF-8 bytes: "Ã©"
		/// encodes to bytes C3 A9, which decode as "é".
		/// </summary>
		public static string toUTF8(string inString)
		{
			System.Text.Encoding utf8 = System.Text.Encoding.UTF8;
			System.Text.Encoding windows1252 = System.Text.Encoding.GetEncoding(1252);
			byte[] bytesIn = windows1252.GetBytes(inString);
			string strOut = utf8.GetString(bytesIn);

			return strOut;
		}

	}
}

/*
 * Downloads album cover art through a SOAP keyword search and saves it as JPEG files under the
 * application's Images folder. GetArtFromAmazon fetches one cover for an artist and album, trying
 * the large, then medium, then small image URL, and keeps the first picture that checkImage
 * accepts. GetExtendedArtFromAmazon gathers candidate covers into Images\Temp, numbering files
 * with a running counter and appending each accepted one to the shared list
 * CoverHelpers.alTempPicFound. checkImage is the common gate and deletes pictures it rejects.
 * CheckAmazonConnection runs one fixed search to test whether the service answers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Net;
using System.Data.OleDb;

namespace tordeRio
{
	/// <summary>
	/// Holds only static methods; an instance carries no state.
	/// </summary>
	public class ArtFromAmazon
	{
		public ArtFromAmazon()
		{}

		/// <summary>
		/// Returns true as soon as the search gives a result. 5000 * 40000 ticks is 200,000,000
		/// ticks of 100 ns, which is 20 seconds: only when pi is null does the loop spin out that
		/// time and return false.
		/// </summary>
		public static bool CheckAmazonConnection()
		{
			// The clock starts before the search request, so the request's own time counts toward
			// the 20 seconds: a request taking 3 seconds leaves about 17 seconds of spinning when
			// pi is null.
			DateTime start = System.DateTime.Now;
			tordeRio.com.amazon.soap.AmazonSearchService amazonSearchService = new tordeRio.com.amazon.soap.AmazonSearchService();
            tordeRio.com.amazon.soap.KeywordRequest KeywordReq = new tordeRio.com.amazon.soap.KeywordRequest();
            tordeRio.com.amazon.soap.ProductInfo pi;
			KeywordReq.devtag="YOUR_AMAZON_DEVTAG";
            KeywordReq.keyword="The Beatles Abbey Road";
            KeywordReq.mode="Popular Music";
            KeywordReq.type="lite";
            try
            {
				// A failed request, such as when offline, throws into the catch below, which shows
				// the message box and returns false.
				pi=amazonSearchService.KeywordSearchRequest(KeywordReq);
                while (System.DateTime.Now.Ticks - start.Ticks < 5000 * 40000)
				{
					if(pi != null)
					{
						return true;
					}
				}
                return false;
            }
            catch
            {
				System.Windows.Forms.MessageBox.Show("Could not connect to download cover art.\nMake sure you are online\nOr try again later.","TordeRio",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
				return false;
            }


		}

        /// <summary>
        /// Returns true when a cover file exists at the end, either found already on disk or newly
        /// downloaded and accepted; returns false when all three sizes are rejected or any step
        /// throws.
        /// </summary>
        public static bool GetArtFromAmazon(string artist, string album)
        {
            // The file name is built from artist, "~" and album, then passed through
            // CoverHelpers.FileNameSafe, so artist and album values that map to the same safe name share one
            // cover file.
            string albumartLocation = Application.StartupPath + @"\Images\" + CoverHelpers.FileNameSafe(artist + "~" + album + ".jpg");
            // A cover already on disk skips the search entirely, so it is never fetched again.
            if (!File.Exists(albumartLocation))
            {

                tordeRio.com.amazon.soap.AmazonSearchService amazonSearchService = new tordeRio.com.amazon.soap.AmazonSearchService();
                tordeRio.com.amazon.soap.KeywordRequest KeywordReq = new tordeRio.com.amazon.soap.KeywordRequest();
                try
                {
                    KeywordReq.devtag = "YOUR_AMAZON_DEVTAG";
                    // Artist and album are converted with CoverHelpers.toUTF8 and joined by one
                    // space to form the keyword.
                    KeywordReq.keyword = CoverHelpers.toUTF8(artist) + " " + CoverHelpers.toUTF8(album);
                    KeywordReq.mode = "Popular Music";
                    KeywordReq.type = "lite";

                    tordeRio.com.amazon.soap.ProductInfo pi = amazonSearchService.KeywordSearchRequest(KeywordReq);
                    WebClient c = new WebClient();
                    // Only the first product of the search is used, and its picture is written
                    // straight to the final path, so a rejected picture must be removed;
                    // checkImage does that before returning false.
                    c.DownloadFile(pi.Details[0].ImageUrlLarge, albumartLocation);


                    if (checkImage(albumartLocation))
                        return true;

                    // After a rejection checkImage has deleted the file, so this test holds and
                    // the medium URL is tried next; the same happens for the small URL below.
                    if (!File.Exists(albumartLocation))
                    {
                        c.DownloadFile(pi.Details[0].ImageUrlMedium, albumartLocation);


                        if (checkImage(albumartLocation))
                            return true;
                    }

                    if (!File.Exists(albumartLocation))
                    {
                        c.DownloadFile(pi.Details[0].ImageUrlSmall, albumartLocation);
                        if (checkImage(albumartLocation))
                            return true;

                        // All three sizes were rejected and deleted, so no cover is left.
                        return false;
                    }




                }
                catch
                {
                    // A failed search, a product list with no entries, a failed download or an
                    // unreadable image all end here with false.
                    return false;
                }
            }
            // Reached when the cover was already on disk before the call.
            return true;





        }

        /// <summary>
        /// Treats a picture 10 pixels wide or narrower as a placeholder, deletes it and returns
        /// false. A file that is not a readable image makes reading it throw instead,
        /// which callers catch.
        /// </summary>
        private static bool checkImage(string imageLocation)
        {
            // The bitmap is disposed either way; GetImageFromFile has already closed the file, so
            // File.Delete can remove it.
            Bitmap bitmap = (Bitmap) CoverHelpers.GetImageFromFile(imageLocation);
            // Only width is tested: a 1 x 1 picture is deleted, while a 300 x 1 picture passes.
            if (bitmap.Width > 10)
            {
                bitmap.Dispose();
                return true;
            }
            else
            {
                bitmap.Dispose();
                File.Delete(imageLocation);
                return false;
            }
        }



        /// <summary>
        /// Adds one entry of {file name, first artist, product name} to CoverHelpers.alTempPicFound for each
        /// accepted image. The artist search runs first, then the album search, and both share the
        /// running file counter total.
        /// </summary>
        public static bool GetExtendedArtFromAmazon(string sArtist, string sAlbum, string artist, string album, string number)
		{
			// sArtist and sAlbum only feed the keyword searches; artist and album only build file
			// names, so both searches write into one numbered series of files.
			tordeRio.com.amazon.soap.AmazonSearchService	amazonSearchService = new tordeRio.com.amazon.soap.AmazonSearchService();
            tordeRio.com.amazon.soap.ProductInfo pi;
            string albumartLocationTemp = Application.StartupPath + @"\Images\Temp\";
            bool result=false;
            // total is both the number for the next file name and the count of accepted images
            // across both searches; result turns true at the first accepted image.
            int total=0;
            int tPages=0;

            // A null or empty artist keyword skips the artist search.
            if(sArtist!="" & sArtist!=null)
			{
                tordeRio.com.amazon.soap.KeywordRequest KeywordReq = new tordeRio.com.amazon.soap.KeywordRequest();
                KeywordReq.devtag = "YOUR_AMAZON_DEVTAG";
                KeywordReq.mode = "Popular Music";
                KeywordReq.type = "lite";
				KeywordReq.keyword=CoverHelpers.toUTF8(sArtist);
				try
				{
					pi = amazonSearchService.KeywordSearchRequest(KeywordReq);
					// Pages are capped at number / 20 with integer division: number "50" allows 2
					// pages, and number "10" allows 0, so no products are read even though the
					// first response arrived. A non-numeric number or TotalPages throws into the
					// catch below.
					tPages = Int32.Parse(pi.TotalPages);
                    if (tPages > Int32.Parse(number) / 20)
                        tPages = Int32.Parse(number) / 20;
				}
				catch(Exception ex)
				{
					// result is always false at this point, so the message box is always shown
					// before returning false.
					if (result==false)
					{
						System.Windows.Forms.MessageBox.Show("An error occured while attempting to download images.\nError:"+ex.Message);
						Console.Error.WriteLine ("An error occured while attempting to download images for Artist " + sArtist + "\nError:"+ex.Message);
					}
					return result;
				}
                for (int j = 1; j <= tPages; j++)
                {
					if(j>1)
					{
                        // The first page reuses the response from the page-count request, and
                        // later pages set the page field and search again. When one of them fails,
                        // the images found so far are returned.
                        KeywordReq.page = Convert.ToString(j);
                        try
                        {
                            pi = amazonSearchService.KeywordSearchRequest(KeywordReq);
                        }
                        catch(Exception ex)
                        {
                            Console.Error.WriteLine("An error occured while attempting to download images for Artist " + sArtist + "\nError:"+ex.Message);
                            return result;
                        }
				    }
                    // Each product yields at most one entry: the first of an existing file, the
                    // large, the medium or the small picture that checkImage accepts.
                    for (int i = 0; i < pi.Details.Length; i++)
                    {
						
						WebClient c = new WebClient();
						// The name uses total before it is incremented: with total 3 the file ends
						// in "~3.jpg" and the entry records that same name. Because total grows
						// only on acceptance, accepted files are numbered 0, 1, 2 without gaps.
						string strArtistAlbumLargeJpeg = albumartLocationTemp + CoverHelpers.FileNameSafe(artist + "~" + album + "~" + total.ToString() + ".jpg");
						try
						{
							// A file already at this name, such as one left by an earlier call, is
							// accepted without downloading and paired with this product's artist
							// and name; an unusable one is deleted by checkImage so the downloads
							// below run.
							if (File.Exists( strArtistAlbumLargeJpeg) && checkImage(strArtistAlbumLargeJpeg))
							{
								// Each entry is the file name without its folder, the product's
								// first listed artist and its product name.
								string[] foundPix = {CoverHelpers.FileNameSafe(artist+"~" + album+"~" + total.ToString()+".jpg"),pi.Details[i].Artists[0],pi.Details[i].ProductName};
                                CoverHelpers.alTempPicFound.Add(foundPix);
								total++;
								result=true;
							}

							// After an acceptance the file still exists, so this and the later
							// downloads are skipped; after a rejection checkImage has deleted it,
							// so the next size is tried.
							if (!File.Exists(strArtistAlbumLargeJpeg))
							{
								c.DownloadFile(pi.Details[i].ImageUrlLarge, strArtistAlbumLargeJpeg);

								if (checkImage(strArtistAlbumLargeJpeg))
                                {
                                    string[] foundPix = { CoverHelpers.FileNameSafe(artist + "~" + album + "~" + total.ToString() + ".jpg"), pi.Details[i].Artists[0], pi.Details[i].ProductName };

                                    CoverHelpers.alTempPicFound.Add(foundPix);
                                    total++;
                                    result = true;
								}
							}

							if (!File.Exists(strArtistAlbumLargeJpeg))
							{
								c.DownloadFile(pi.Details[i].ImageUrlMedium, strArtistAlbumLargeJpeg);
								if (checkImage(strArtistAlbumLargeJpeg))
								{
                                    string[] foundPix = { CoverHelpers.FileNameSafe(artist + "~" + album + "~" + total.ToString() + ".jpg"), pi.Details[i].Artists[0], pi.Details[i].ProductName };

                                    CoverHelpers.alTempPicFound.Add(foundPix);
                                    total++;
                                    result = true;
                                }

							}

							if (!File.Exists(strArtistAlbumLargeJpeg))
							{
								c.DownloadFile(pi.Details[i].ImageUrlSmall, strArtistAlbumLargeJpeg);
								if (checkImage(strArtistAlbumLargeJpeg))
								{
                                    string[] foundPix = { CoverHelpers.FileNameSafe(artist + "~" + album + "~" + total.ToString() + ".jpg"), pi.Details[i].Artists[0], pi.Details[i].ProductName };

                                    CoverHelpers.alTempPicFound.Add(foundPix);

                                    total++;
                                    result = true;
                                }

							}
						}
						catch(Exception ex)
						{
							
							Console.Error.WriteLine("An error occured while attempting to download images for Artist " + sArtist + "\nError:"+ex.Message);
							// One failed download or image check skips this product: what it left
							// under the current file name goes, and the next product takes that name.
							File.Delete(strArtistAlbumLargeJpeg);
						}
                    }
                }
            }

            // Reached only when the artist search did not return early; total and result carry
            // over, so album files are numbered after the artist ones and earlier finds still
            // count.
            if(sAlbum!="" & sAlbum!=null)
			{
                tordeRio.com.amazon.soap.KeywordRequest KeywordReq = new tordeRio.com.amazon.soap.KeywordRequest();
                KeywordReq.devtag = "YOUR_AMAZON_DEVTAG";
                KeywordReq.mode = "Popular Music";
                KeywordReq.type = "lite";
				KeywordReq.keyword=CoverHelpers.toUTF8(sAlbum);
                try
				{
					pi = amazonSearchService.KeywordSearchRequest(KeywordReq);
					// The same page cap from number applies to the album search independently of
					// the artist search.
					tPages = Int32.Parse(pi.TotalPages);
                    if (tPages > Int32.Parse(number) / 20)
                        tPages = Int32.Parse(number) / 20; 
				}
				catch(Exception ex)
				{
					// The message box appears only when the artist search accepted nothing; either
					// way the images already in the list stay there and result is returned.
					if (result==false)
					{
						System.Windows.Forms.MessageBox.Show("An error occured while attempting to download images.\nError:"+ex.Message);
						Console.Error.WriteLine ("An error occured while attempting to download images for Album " + sAlbum + "\nError:"+ex.Message);
					}
					return result;
				}
                for (int j = 1; j <= tPages; j++)
                {
					if(j>1)
					{
                        KeywordReq.page = Convert.ToString(j);
                        try
                        {
                            pi = amazonSearchService.KeywordSearchRequest(KeywordReq);
                        }
                        catch(Exception ex)
                        {
                            Console.Error.WriteLine("An error occured while attempting to download images for Album " + sAlbum + "\nError:"+ex.Message);
                            return result;
                        }
				    }
                    for (int i = 0; i < pi.Details.Length; i++)
                    {
						
						WebClient c = new WebClient();
						string strArtistAlbumLargeJpeg = albumartLocationTemp + CoverHelpers.FileNameSafe(artist +"~"+ album+"~"+total.ToString()+".jpg");
						try
						{
							if (File.Exists( strArtistAlbumLargeJpeg) && checkImage(strArtistAlbumLargeJpeg))
							{
                                string[] foundPix = { CoverHelpers.FileNameSafe(artist + "~" + album + "~" + total.ToString() + ".jpg"), pi.Details[i].Artists[0], pi.Details[i].ProductName };

                                CoverHelpers.alTempPicFound.Add(foundPix);
                                
                                total++;
								result=true;
							}

							if (!File.Exists(strArtistAlbumLargeJpeg))
							{
								c.DownloadFile(pi.Details[i].ImageUrlLarge, strArtistAlbumLargeJpeg);

								if (checkImage(strArtistAlbumLargeJpeg))
								{
                                    string[] foundPix = { CoverHelpers.FileNameSafe(artist + "~" + album + "~" + total.ToString() + ".jpg"), pi.Details[i].Artists[0], pi.Details[i].ProductName };

                                    CoverHelpers.alTempPicFound.Add(foundPix);


                                    total++;
                                    result = true;
                                }
							}

							if (!File.Exists(strArtistAlbumLargeJpeg))
							{
								c.DownloadFile(pi.Details[i].ImageUrlMedium, strArtistAlbumLargeJpeg);
								if (checkImage(strArtistAlbumLargeJpeg))
								{
                                    string[] foundPix = { CoverHelpers.FileNameSafe(artist + "~" + album + "~" + total.ToString() + ".jpg"), pi.Details[i].Artists[0], pi.Details[i].ProductName };

                                    CoverHelpers.alTempPicFound.Add(foundPix);

                                    total++;
                                    result = true;
                                }

							}

							if (!File.Exists(strArtistAlbumLargeJpeg))
							{
								c.DownloadFile(pi.Details[i].ImageUrlSmall, strArtistAlbumLargeJpeg);
								if (checkImage(strArtistAlbumLargeJpeg))
								{
                                    string[] foundPix = { CoverHelpers.FileNameSafe(artist + "~" + album + "~" + total.ToString() + ".jpg"), pi.Details[i].Artists[0], pi.Details[i].ProductName };

                                    CoverHelpers.alTempPicFound.Add(foundPix);


                                    total++;
                                    result = true;
                                }

							}
						}
						catch(Exception ex)
						{
							Console.Error.WriteLine("An error occured while attempting to download images for Album " + sAlbum + "\nError:"+ex.Message);
							File.Delete(strArtistAlbumLargeJpeg);
						}
                    }
                }
            }
   			// True when at least one image was accepted in either search.
   			return result;

        }
    }
}

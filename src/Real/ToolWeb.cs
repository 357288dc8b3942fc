/*
 * Gets a remote file's last-modified time and downloads a remote file to disk over HTTP, using the
 * system proxy for the timestamp query. GetWriteTime is synchronous: on failure it returns null
 * and hands back the exception instead of throwing. DownLoadFile starts an asynchronous WebClient
 * download as soon as it is constructed. It forwards progress to an optional callback and the
 * outcome to a required callback, then detaches its handlers once the download finishes.
 */
using System;
using System.Net;
using System.ComponentModel;

namespace Real
{
	public class ToolWeb
	{
		//--------------------------------------------------------
		//	ファイルの更新日時
		//--------------------------------------------------------
		public static DateTime? GetWriteTime( string pUrl , out Exception pEx )
		{
			pEx = null;
			try
			{
				Uri fileURI = new Uri( pUrl );
				// The request uses the default method, and GetResponse throws for a failed
				// request, which the catch turns into a null result.
				HttpWebRequest wReq = (HttpWebRequest)WebRequest.Create( fileURI );
				wReq.Proxy = WebRequest.GetSystemWebProxy();
				using( HttpWebResponse wRes = (HttpWebResponse)wReq.GetResponse() )
				{
					return wRes.LastModified;
				}
			}
			catch ( Exception ex )
			{
				pEx = ex;
				return null;
			}
		}

		public class DownLoadFile
		{
			readonly WebClient WebClient = new WebClient();
			readonly Func<bool , Exception , int> Completed;
			readonly Func<long , long , int> ProgressChanged;

			//pUrl : ダウンロードしたいファイルの URL
			//pSavePath : URL のファイルを名前を付けて保存する場所 、 c:\text.txt など
			//方法　：　webClient.DownloadFileAsync( fileURI , savePath );
			public DownLoadFile( string pUrl , string pSavePath , Func<bool , Exception , int> pCompleted , Func<long , long , int> pProgressChanged = null )
			{
				Uri fileURI = new Uri( pUrl );

				// The completion handler is attached before DownloadFileAsync is called at the end
				// of the constructor, so a quick finish cannot be missed.
				this.WebClient.DownloadFileCompleted += new AsyncCompletedEventHandler( this.DownloadFileCompleted );
				this.Completed = pCompleted;
#pragma warning disable IDE0041 // ラムダ式を簡略化できます

#pragma warning disable  CS0252
				// The progress handler is attached only when a callback is given, so
				// ProgressChanged stays null otherwise.
				if ( pProgressChanged != null )
				{
					this.WebClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler( this.DownloadProgressChanged );
					this.ProgressChanged = pProgressChanged;
				}
#pragma warning restore  CS0252

#pragma warning restore IDE0041 // ラムダ式を簡略化できます

				// The download begins inside the constructor, so callbacks can fire before the
				// caller has stored the new object; Cancel only has an effect after that.
				this.WebClient.DownloadFileAsync( fileURI , pSavePath );
			}

			public void Cancel() => this.WebClient.CancelAsync();

			private void DownloadFileCompleted( object sender , AsyncCompletedEventArgs e )
			{
				this.WebClient.DownloadFileCompleted -= new AsyncCompletedEventHandler( this.DownloadFileCompleted );
#pragma warning disable IDE0041 // ラムダ式を簡略化できます

				bool bOk = true;
				// A cancelled download counts as a failure too; in that case Completed receives
				// false together with e.Error.
				if( e.Cancelled == true || e.Error != null ) { bOk = false; }

#pragma warning disable  CS0252
				// ProgressChanged is non-null exactly when the progress handler was attached, so
				// only then is it removed.
				if ( this.ProgressChanged != null )
				{
					this.WebClient.DownloadProgressChanged -= new DownloadProgressChangedEventHandler( this.DownloadProgressChanged );
				}
				this.Completed( bOk , e.Error );
#pragma warning restore  CS0252

#pragma warning restore IDE0041 // ラムダ式を簡略化できます

			}
			private void DownloadProgressChanged( object sender , DownloadProgressChangedEventArgs e ) => this.ProgressChanged( e.BytesReceived , e.TotalBytesToReceive );
		}
	}
}

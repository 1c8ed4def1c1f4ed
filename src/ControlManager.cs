/*
 * Owns the application's shared objects and drives loading, encoding and saving of images,
 * including a batch trim of a whole folder. Main allows one running instance, builds a single
 * ControlManager and runs the main view. The constructor creates the main-frame controller, the
 * trimmer and the batch dialog, while the image-frame controller is created only when first asked
 * for. SetEncoderParameters is called before saving so that the encoder parameters and output
 * extension match the current ConvertOptions; otherwise SaveImage uses whatever was last computed.
 * LoadImage records the Exif property items of the file it opened, and SaveImage copies or strips
 * exactly those items on the next save.
 */
namespace Syretra.Tools.ImageTrimmer
{
    using System;
    using System.Runtime.InteropServices;
    using System.IO;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.Windows.Forms;
    using Syretra.Tools.ImageTrimmer.Model;
    using Syretra.Tools.ImageTrimmer.Design;

	/// <summary>
	/// ImageTrimmerの制御を行うクラス
	/// </summary>
    public class ControlManager
    {
        // for ShowWindowAsync API
        private const int   SW_HIDE          = 0;
        private const int   SW_SHOWNORMAL    = 1;
        private const int   SW_SHOWMINIMIZED = 2;
        private const int   SW_SHOWMAXIMIZED = 3;
        private const int   SW_SHOWNOACTIVATE = 4;
        /// <summary>
        /// SW_RESTORE restores a minimized window to its earlier size and position; Main uses it on
        /// an existing instance before bringing that instance forward.
        /// </summary>
        private const int   SW_RESTORE       = 9;
        private const int   SW_SHOWDEFAULT   = 10;

        /// <summary>
        /// These Win32 imports are used only by Main, to bring forward an instance that is already
        /// running.
        /// </summary>
        [DllImport( "user32.dll" )]
        private static extern bool  SetForegroundWindow( IntPtr hWnd );
        [DllImport( "user32.dll" )]
        private static extern bool  ShowWindowAsync( IntPtr hWnd, int nCmdShow );
        [DllImport( "user32.dll" )]
        private static extern bool  IsIconic( IntPtr hWnd );

        private ResourcesManager        resourcesManager;
        private MainFrameController     mainFrameController;
        /// <summary>
        /// Stays null until the ImageController getter first runs; CloseAllFrames reads this field
        /// directly, so it never creates an image view just to close it.
        /// </summary>
        private ImageFrameController     imageFrameController;
        private TrimExecuter            trimExecuter;
        private ConvertInformation      convertInfo;
        /// <summary>
        /// Null for formats that need no extra encoder settings, which makes SaveImage use the
        /// plain format overload; SetEncoderParameters sets it.
        /// </summary>
        private EncoderParameters       saveEncoderParams;
        /// <summary>
        /// A lower-case extension with its leading dot, such as ".jpg", derived in
        /// SetEncoderParameters and passed to Path.ChangeExtension for output names.
        /// </summary>
        private string                  filenameExtension;

        /// <summary>
        /// Created once in the constructor and shown modally by each batch run.
        /// </summary>
        private BatchConvertDialog      batchDialog;

        // プロパティ
        private bool isUserCancel;  // ユーザによりキャンセルされた

        /// <summary>
        /// Property items of the last image opened by LoadImage, or null if that image had none or
        /// failed to load; SaveImage applies or removes these on the next save.
        /// </summary>
        private PropertyItem[]          imageExifData;

		/// <summary>
		/// リソースマネージャオブジェクトを返す
		/// </summary>
        public ResourcesManager Resources
        {
            get { return this.resourcesManager; }
        }
		/// <summary>
		/// メインフレームコントローラオブジェクトを返す 
		/// </summary>
        public MainFrameController MainController
        {
            get { return this.mainFrameController; }
        }
		/// <summary>
		/// イメージビューを管理するオブジェクトを返す
		/// </summary>
        public ImageFrameController ImageController
        {
            get 
            {
				// 遅延実行（Lazy Evaluation）
				if( this.imageFrameController == null )
				{
					this.imageFrameController = new ImageFrameController( this );
				}
				return this.imageFrameController;
            }
        }
		/// <summary>
		/// 画像のトリミングを実行するオブジェクトを返す
		/// </summary>
		public TrimExecuter Trimmer
		{
			get { return this.trimExecuter; }
		}
		/// <summary>
		/// イメージファイルの出力オプションを取得、設定する
		/// </summary>
		public ConvertInformation ConvertOptions
		{
			get { return this.convertInfo; }
			set { this.convertInfo = value; }
		}
		/// <summary>
		/// フォーマットに設定されているデフォルトの拡張子を返す
		/// </summary>
		public string FilenameExtension
		{
			get { return this.filenameExtension; }
		}
		/// <summary>
		/// ユーザによりキャンセルされた場合はtrueを返す
		/// </summary>
		public bool IsUserCancel
		{
			// Set by the main frame's Escape handler and reset at the start of each batch run;
			// ExecuteBatchConversion reads it after each file.
			get { return this.isUserCancel; }
			set { this.isUserCancel = value; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
        public ControlManager()
        {
            // Shared state is set up before the controllers, each of which receives a reference to
            // this manager; the image-frame controller is left for the lazy getter.
            this.resourcesManager          = new ResourcesManager();
            this.convertInfo               = new ConvertInformation();
            this.saveEncoderParams         = null;
            this.filenameExtension         = string.Empty;
            this.isUserCancel              = false;
            this.imageExifData             = null;

            // 各オブジェクトの初期化
            this.mainFrameController     = new MainFrameController( this );
            this.imageFrameController     = null;
            this.trimExecuter              = new TrimExecuter( this );
            this.batchDialog               = new BatchConvertDialog( this );
        }

        /// <summary>
        /// 全てのフレームコントローラを閉じる
        /// </summary>
        public void CloseAllFrames()
        {
			// 画像フレームのクローズ
			if( this.imageFrameController != null )
			{
				// 閉じるようにメッセージを送ると即座に消えないので先に Hide してしまう
				this.imageFrameController.ImageView.Hide();
				this.imageFrameController.ImageView.Close();
			}
            // メインフレーム
            this.mainFrameController.MainView.Hide();
            // The open image is released before the main window closes, and Application.Exit then
            // ends the message loop that Main started.
            this.mainFrameController.MainView.CloseImageFile();
            this.mainFrameController.MainView.Close();

            Application.Exit();
        }

		/// <summary>
		/// 現在選択されているフォーマットのエンコーダを取得する
		/// </summary>
		public int GetImageCodecIndex()
		{
			int	index;

			try
			{
				// Enum.GetValues lists values in ascending order, so the result is the format's
				// position in that list, for example 2 for the third value. That position indexes
				// MainFrame.ValidImageCodecInfo and ValidImageFormat, so both arrays have to line
				// up with the enum.
				index = Array.IndexOf( Enum.GetValues( typeof(ImageFormatType) ), this.convertInfo.Format );
			}
			catch
			{
				index = -1;
			}
			// A format not found in the enum, or any exception, falls back to the first codec
			// rather than returning a negative index.
			if( index < 0 )
			{
				index = 0;
			}
			return index;
		}

		/// <summary>
		/// イメージの出力オプションを更新する
		/// </summary>
		public void SetEncoderParameters()
		{
			// JPEG gets a single Quality parameter, taken from ConvertOptions.Quality.
			if( this.convertInfo.Format == ImageFormatType.JPEG )
			{
				this.saveEncoderParams = new EncoderParameters(1);
				this.saveEncoderParams.Param[0] = new EncoderParameter(
					System.Drawing.Imaging.Encoder.Quality,
					this.convertInfo.Quality );
			}
			else if( this.convertInfo.Format == ImageFormatType.TIFF )
			{
				EncoderValue	value;

				// Each ImageCompression choice maps to the matching GDI+ EncoderValue; any other
				// value saves with CompressionNone.
				if( this.convertInfo.Compression == ImageCompression.LZW )
				{
					value = EncoderValue.CompressionLZW;
				}
				else if( this.convertInfo.Compression == ImageCompression.CCITT3 )
				{
					value = EncoderValue.CompressionCCITT3;
				}
				else if( this.convertInfo.Compression == ImageCompression.CCITT4 )
				{
					value = EncoderValue.CompressionCCITT4;
				}
				else if( this.convertInfo.Compression == ImageCompression.RLE )
				{
					value = EncoderValue.CompressionRle;
				}
				else
				{
					value = EncoderValue.CompressionNone;
				}
				this.saveEncoderParams = new EncoderParameters(1);
				// The Compression parameter takes the EncoderValue as its integer code, hence the
				// cast.
				this.saveEncoderParams.Param[0] = new EncoderParameter(
					System.Drawing.Imaging.Encoder.Compression,
					(int)value );
			}
			else
			{
				// Other formats need no parameters, so SaveImage takes the Save(filename,
				// ImageFormat) path.
				this.saveEncoderParams = null;
			}
			// The codec's extension list, such as "*.JPG;*.JPEG", is cut at the first semicolon to
			// "*.JPG". The leading asterisk is then dropped to give ".JPG", and the result is
			// lower-cased to ".jpg".
			this.filenameExtension = MainFrame.ValidImageCodecInfo[GetImageCodecIndex()].FilenameExtension;
			// A test of > 0 skips the split for single-extension lists such as "*.BMP".
			if( this.filenameExtension.IndexOf(';') > 0 )
			{
				this.filenameExtension = this.filenameExtension.Split(new char[]{(';')})[0];
			}
			this.filenameExtension = this.filenameExtension.Substring(1).ToLower();
		}

		/// <summary>
		/// イメージファイルを保存する
		/// </summary>
        public void SaveImage( Bitmap image, string filename )
        {
			// The items applied here are those recorded by the most recent LoadImage call,
			// whichever bitmap is being saved.
			if( imageExifData != null )
			{
				if( this.convertInfo.ExifDuplicate )
				{
					for( int i = 0; i < imageExifData.Length; i ++ )
					{
						// Each item is set on its own, so an item the bitmap rejects does not stop
						// the rest.
						try
						{
							image.SetPropertyItem( imageExifData[i] );
						}
						catch
						{
						}
					}
				}
				else
				{
					for( int i = 0; i < imageExifData.Length; i ++ )
					{
						try
						{
							// Removing by Id strips metadata the bitmap carried from its source;
							// ids the bitmap lacks throw and are ignored.
							image.RemovePropertyItem( imageExifData[i].Id );
						}
						catch
						{
						}
					}
				}
			}
            // A null parameter set selects the plain format overload; otherwise the codec overload
            // is used, so the quality or compression settings take effect.
            if( this.saveEncoderParams == null )
            {
                image.Save( filename, MainFrame.ValidImageFormat[GetImageCodecIndex()] );
            }
            else
            {
                image.Save( filename, MainFrame.ValidImageCodecInfo[GetImageCodecIndex()], this.saveEncoderParams );
            }
        }

		/// <summary>
		/// イメージファイルを開く
		/// </summary>
        public Bitmap LoadImage( string filename )
        {
            Bitmap  image;

            try
            {
                // Any failure to read or decode the file yields null instead of an exception,
                // which the batch loop treats as a file to skip.
                image = new Bitmap( filename );
            }
            catch
            {
                image = null;
            }
			// Cleared on every call, so a failed load leaves no Exif data from an earlier file for
			// the next save.
			this.imageExifData = null;
			// PropertyItems is read only when the image has at least one property id.
			if( image != null && image.PropertyIdList.Length > 0 )
			{
				this.imageExifData = image.PropertyItems;
			}
			return image;
        }

        /// <summary>
        /// 一括変換を実行する
        /// </summary>
        public void ExecuteBatchConversion()
        {
            Bitmap  image;
            Bitmap  trimImage;
            string  outputFilename;
            string  str;
            DialogResult    dialogRet;
            int             failCount;
            int             succCount;
            string[]        filenames;

            // The dialog is refreshed and shown modally over the main view; any result other than
            // OK leaves without touching any files.
            this.batchDialog.SetDialogInformation();
            dialogRet = batchDialog.ShowDialog( this.mainFrameController.MainView );
            if( dialogRet != DialogResult.OK )  return;

			// タブをメッセージに切り替える
			this.mainFrameController.MainView.MainTabControl.SelectedIndex = 1;
			// Focus moves to the message box, so progress lines can be seen as they are appended.
			this.mainFrameController.MainView.MainMessageBox.Focus();
            // 入力側と出力側が存在するか確認
            if( !Directory.Exists( this.batchDialog.BatchOptions.InputPath ) )
            {
                // Both folders are checked before any file is read; a missing one logs the shared
                // error message plus the quoted path and ends the run.
                this.mainFrameController.MainView.AppendMessage( ResourcesManager.GetResourceMessage("TBM102"), Constants.ColorError );
                this.mainFrameController.MainView.AppendMessage( "\"" + this.batchDialog.BatchOptions.InputPath + "\"", Constants.VALUE_INDENT );
                return;
            }
            if( !Directory.Exists( this.batchDialog.BatchOptions.OutputPath ) )
            {
                this.mainFrameController.MainView.AppendMessage( ResourcesManager.GetResourceMessage("TBM102"), Constants.ColorError );
                this.mainFrameController.MainView.AppendMessage( "\"" + this.batchDialog.BatchOptions.OutputPath + "\"", Constants.VALUE_INDENT );
                return;
            }
			this.mainFrameController.MainView.AppendMessage( ResourcesManager.GetResourceMessage("FDD100") );

			// 変換開始
			this.isUserCancel = false;
            // Counters are reset before the loop, and SetEncoderParameters runs once, so every
            // file in the run uses the same format, parameters and extension.
            failCount = 0;
            succCount = 0;
			SetEncoderParameters();
            // Only files directly in the input folder are listed, with no filter. Files that do
            // not decode make LoadImage return null and are counted as neither success nor
            // failure.
            filenames = Directory.GetFiles( this.batchDialog.BatchOptions.InputPath );
            foreach( string filename in filenames )
            {
                // 変換対象ファイル
                image = LoadImage( filename );
                if( image == null )     continue;
				// トリミング実行
				try
				{
					// An exception from the trimmer is treated the same as a null result.
					trimImage = this.trimExecuter.ExecuteTrimming( image );
				}
				catch
				{
					trimImage = null;
				}
				// トリミングに失敗した場合は元のイメージを格納
				if( trimImage == null )
				{
					// The fallback is a full-size copy in the same pixel format, so the file is
					// still converted when no trim happened.
					trimImage = image.Clone(
						new Rectangle( new Point( 0,0), image.Size), image.PixelFormat );
				}
				this.mainFrameController.MainView.AppendMessage( "\"" + filename + "\"" );
				// The source bitmap is disposed once the output bitmap exists; a Bitmap built from
				// a path keeps that file open until then.
				image.Dispose();

                // 保存対象
                outputFilename = this.batchDialog.BatchOptions.OutputPath + Path.DirectorySeparatorChar +
                                Path.GetFileName( filename );
                // The output keeps the input's base name with the chosen extension; with JPEG
                // selected, for example, photo.bmp becomes photo.jpg in the output folder.
                outputFilename = Path.ChangeExtension( outputFilename, this.filenameExtension );
                // 既に存在する場合はダイアログを表示する
                if( batchDialog.BatchOptions.OverwritePrompt &&
                    File.Exists( outputFilename ) )
                {
                    // Yes overwrites, No skips the file and counts it as a failure, and Cancel
                    // stops the whole run.
                    dialogRet = MessageBox.Show( this.mainFrameController.MainView, ResourcesManager.GetResourceMessage("TBM200"),
                        ResourcesManager.GetResourceMessage("MBC002"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk );
                    if( dialogRet == DialogResult.Yes )
                    {
                        // 上書き実行
                        if( InternalSaveMethod( trimImage, outputFilename ) == 1 )  succCount ++;  else  failCount ++;
                    }
                    else if( dialogRet == DialogResult.No )
                    {
                        // スキップ
						this.mainFrameController.MainView.AppendMessage( ResourcesManager.GetResourceMessage("TBM103"), Constants.VALUE_INDENT );
                        failCount ++;
                    }
                    else if( dialogRet == DialogResult.Cancel )
                    {
                        // 処理中止
						this.mainFrameController.MainView.AppendMessage( ResourcesManager.GetResourceMessage("TBM104"), Constants.ColorError );
                        // Cancel at the prompt ends the run without the summary, and the pending
                        // trimmed bitmap is disposed.
                        trimImage.Dispose();
                        return;
                    }
                }
                else
                {
                    // 保存処理
                    if( InternalSaveMethod( trimImage, outputFilename ) == 1 )  succCount ++;  else  failCount ++;
                }
				this.mainFrameController.MainView.AppendMessage( "\"" + outputFilename + "\"", Constants.VALUE_INDENT );
				trimImage.Dispose();

				// ユーザによりキャンセルされた場合はメッセージを表示して終了
				if( this.isUserCancel )
				{
					// The flag is checked only between files, after the current one has been
					// saved.
					this.mainFrameController.MainView.AppendMessage( ResourcesManager.GetResourceMessage("TBM104"), Constants.ColorError );
					return;
				}
            }

            // 変換実行完了
			this.mainFrameController.MainView.AppendMessage( ResourcesManager.GetResourceMessage("TBM003") );
			// 失敗した対象数＆変換済対象数
			str = ResourcesManager.GetResourceMessage("TBM004").Replace( "%1", failCount.ToString() );
			// In TBM004, %1 takes the failure count and %2 the success count; with 2 failures and
			// 8 saves, the placeholders become "2" and "8".
			this.mainFrameController.MainView.AppendMessage( str.Replace( "%2", succCount.ToString() ) );
        }

        /// <summary>
        /// Returns 1 on success and 0 on failure, so the caller counts a save error as a failure.
        /// </summary>
        private int InternalSaveMethod( Bitmap trimImage, string filename )
        {
            int     ret = 1;

            try
            {
                SaveImage( trimImage, filename );
            }
            catch
            {
                ret = 0;
				// The error is logged here, so the batch loop only has to count the 0.
				this.mainFrameController.MainView.AppendMessage( ResourcesManager.GetResourceMessage("TBM101"), Constants.ColorError, Constants.VALUE_INDENT);
            }
			return ret;
        }

        /// <summary>
        /// アプリケーションのエントリポイント
        /// </summary>
        [STAThread]
        public static void Main( string[] args )
        {
            Process[]   ps;
            ControlManager  controlManager;

            // メインメソッドのみの実装なのでここで二重起動を管理する
            Process     p = Process.GetCurrentProcess();
            // Matching by the current process name also finds this process, so more than one entry
            // means another copy is running.
            ps = Process.GetProcessesByName( p.ProcessName );
            if( ps.Length > 1 )
            {
                //２番目のプロセスを探す
                int i = 0;
                // The other process is the first entry, unless that entry is this process, in
                // which case the second entry is taken.
                if( ps[i].Id == p.Id )	i = 1;
                if( ps[i].Responding )
                {
                    //一応レスポンスがあるか確認
                    IntPtr hWnd = ps[i].MainWindowHandle;
                    // A minimized window is restored first and then brought to the foreground, and
                    // this new instance exits without building any UI.
                    if(IsIconic(hWnd))	ShowWindowAsync(hWnd, SW_RESTORE);
                    SetForegroundWindow(hWnd);
                    return;
                }
                //応答の無いプロセスならば
                //タスクを終了する
                ps[i].Kill();
            }

            // マネージャクラスのインスタンス生成
            controlManager  = new ControlManager();

            // Windowsコントロールアプリケーションを開始
            Application.EnableVisualStyles();
			// Pending messages are processed before Run starts the loop, with the main view as the
			// form whose closing ends it.
			Application.DoEvents();
            Application.Run( controlManager.MainController.MainView );
        }
    }
}

// MainFrameController.cs
namespace Syretra.Tools.ImageTrimmer
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;
    using Syretra.Tools.ImageTrimmer.Design;
    using Syretra.Tools.ImageTrimmer.Model;

    /// <summary>
    /// MainFrameの表示を管理するクラスクラス
    /// </summary>
    public class MainFrameController
    {
        // フィールド
        private ControlManager      controlManager;     // 全体の制御マネージャ
        /// <summary>
        /// The main window, created by the constructor and bound to this controller; every handler
        /// below works through it.
        /// </summary>
        private MainFrame           view;

		/// <summary>
		/// オブジェクトが保持しているControlManagerオブジェクトを返す
		/// </summary>
        public ControlManager AllControlManager
        {
            get { return this.controlManager; }
        }

		/// <summary>
		/// メインフレームオブジェクトを返す
		/// </summary>
        public MainFrame MainView
        {
            get { return this.view; }
        }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="controlManager">全体の制御を管理するControlManagerオブジェクト</param>
        public MainFrameController( ControlManager controlManager )
        {
            // The manager is stored first, so it is already available through AllControlManager
            // while MainFrame is being constructed with this controller.
            this.controlManager = controlManager;
            // ビューオブジェクトの初期化
            this.view = new MainFrame( this );
        }

        /// <summary>
        /// ステータスバーの更新
        /// </summary>
        /// <param name="text">ステータスバーに表示する文字列</param>
        public void SetStatusBarText( string text )
        {
            // Only the first status bar panel is used; menu hover and unselect, status bar clicks
            // and toolbar clicks all send their text here.
            this.view.MainStatusBar.Panels[0].Text = text;
        }

        /// <summary>
        /// 各イベントハンドラを有効/無効にする
        /// </summary>
        /// <param name="isEnabled">Viewに含まれるイベントハンドラを有効または無効にする</param>
        public void SetEnableControls( bool isEnabled )
        {
            // Menu
            foreach( MenuItem menuBar in this.view.Menu.MenuItems )
            {
                // Every top-level menu and each of its direct sub-items get the same state; deeper
                // sub-menus are not visited.
                foreach( MenuItem menu in menuBar.MenuItems )
                {
                    menu.Enabled = isEnabled;
                }
                menuBar.Enabled = isEnabled;
            }
            // Toolbar
            foreach( ToolBarButton button in this.view.MainToolBar.Buttons )
            {
                button.Enabled = isEnabled;
            }
            if( isEnabled == true )
            {
                // On enabling, the view's own methods then turn off the items that need an open
                // image, based on whether MainImage is null.
                this.view.SetEnableMenuBar( this.view.MainImage != null );
                this.view.SetEnableToolbar( this.view.MainImage != null );
            }
            // Runs after the loops on both paths, so this item stays disabled whatever isEnabled is.
            this.view.Menu.MenuItems[2].MenuItems[0].Enabled = false;    // Clipboard-Pasteは未実装
        }

        /// <summary>
        /// Menu項目が選択されたときのイベントハンドラ(ステータスバーを更新する)
        /// </summary>
        public void MenuSelectEventHandler( object sender, EventArgs e )
        {
            // The cast requires that this handler is attached only to VerboseMenuItem instances,
            // whose Description becomes the status text.
            VerboseMenuItem vmi = (VerboseMenuItem)sender;
            SetStatusBarText( vmi.Description );
        }

        /// <summary>
        /// Menu項目が選択解除されたときのイベントハンドラ(ステータスバーを解除する)
        /// </summary>
        public void MenuUnselectEventHandler( object sender, EventArgs e )
        {
            SetStatusBarText( string.Empty );
        }

        /// <summary>
        /// StatusBarがクリックされたときのイベントハンドラ(ステータスバーを解除する)
        /// </summary>
        public void StatusBarClickEventHandler( object sender, StatusBarPanelClickEventArgs e )
        {
            SetStatusBarText( string.Empty );
        }

        /// <summary>
        /// MenuBar-"File"-"Open"が実行されたときのイベントハンドラ(OpenFileDialogからファイルオープンを行う)
        /// </summary>
        public void MenuOpenEventHandler( object sender, EventArgs e )
        {
            // ダイヤログボックス表示
            DialogResult ret = view.MainOpenFileDialog.ShowDialog( view );
            // 戻り値によって処理振り分け
            if( ret == DialogResult.OK )
            {
                // Only an OK result opens the chosen file; the dialog keeps FileName, which later
                // serves as the default Save As name.
                OpenFileFromFilename( view.MainOpenFileDialog.FileName );
            }
        }

        /// <summary>
        /// 新規にファイルを読み込むメソッド
        /// 読み込みの成否に関わらずImageModelは置き換えられてしまうので注意すること
        /// </summary>
        private bool OpenFileFromFilename( string filename )
        {
            // ViewのloadImageFileメソッドに制御が移されている
            bool ret = view.LoadImageFile( filename );
            // The image view is given the main view's MainImage right after the attempt, whether
            // it succeeded or not, so both views refer to the same image.
            controlManager.ImageController.ImageView.SetDisplayImage( view.MainImage );
            if( ret )
            {
                view.AppendMessage( ResourcesManager.GetResourceMessage("TBM000") );
                view.AppendMessage( "\"" + filename + "\"", Constants.VALUE_INDENT );
            }
            else
            {
                // On failure the image is closed in both views, the error and the quoted path are
                // logged, and the message tab is brought forward.
                MenuCloseEventHandler( this, EventArgs.Empty );
                view.AppendMessage( ResourcesManager.GetResourceMessage("TBM100"), Constants.ColorError );
                view.AppendMessage( "\"" + filename + "\"", Constants.VALUE_INDENT );
                view.MainTabControl.SelectedIndex = 1;  // MessageBoxのタブへ強制移行する
            }
            return ret;
        }

        /// <summary>
        /// MenuBar-"File"-"Close"が実行されたときのイベントハンドラ
        /// </summary>
        public void MenuCloseEventHandler( object sender, EventArgs e )
        {
            // The image window is hidden first, so closing a file always leaves it hidden until
            // Show/Hide or Redraw brings it back.
            controlManager.ImageController.ImageView.Hide();
            view.CloseImageFile();
            // CloseImageFileメソッドでViewのImageModelはnullに初期化されるので
            // ImageController.ImageViewのImageModelもnullに初期化する
            controlManager.ImageController.ImageView.SetDisplayImage( null );
        }

        /// <summary>
        /// 画像を保存するメソッド(SaveAs対応)
        /// </summary>
        public void MenuSaveAsEventHandler( object sender, EventArgs e )
        {
            // サムネイルが無い場合は保存できない
            if( view.MainImage == null )   return;

			// Encoder parameters and FilenameExtension are refreshed from the current options
			// before the default name is built, so the suggested extension matches the selected
			// format.
			controlManager.SetEncoderParameters();

            // OpenしたファイルをデフォルトでSave
            string savefile = Path.ChangeExtension( view.MainOpenFileDialog.FileName, controlManager.FilenameExtension );
            // OpenしたファイルのPathにSelect
            view.MainSaveFileDialog.FilterIndex = controlManager.GetImageCodecIndex() + 1;
            view.MainSaveFileDialog.FileName = savefile;
            DialogResult ret = view.MainSaveFileDialog.ShowDialog( view );
            if( ret != DialogResult.OK )    return;

            // ファイルとの結びつきがあるとはき出しに失敗するので先を閉じる
            view.CloseImageFile();

            try
            {
                // What is saved is the image view's DisplayImage, the trimmed or redrawn result,
                // not MainImage; the main view's file was closed just above.
                controlManager.SaveImage( controlManager.ImageController.ImageView.DisplayImage, view.MainSaveFileDialog.FileName );
            }
            catch
            {
                // 保存に失敗したらViewのイメージを閉じてControllerのイメージも閉じる
                MenuCloseEventHandler( this, EventArgs.Empty );
                view.AppendMessage( ResourcesManager.GetResourceMessage("TBM101"), Constants.ColorError );
                view.AppendMessage( "\"" + view.MainSaveFileDialog.FileName + "\"", Constants.VALUE_INDENT );
                view.MainTabControl.SelectedIndex = 1;  // MessageBoxのタブへ強制移行する
                return;
            }

            view.AppendMessage( ResourcesManager.GetResourceMessage("TBM001") );
            view.AppendMessage( "\"" + view.MainSaveFileDialog.FileName + "\"", Constants.VALUE_INDENT );
            // The open dialog's name now follows the saved file, so the next Save As defaults
            // there, and the saved file is reopened so both views show what was written.
            view.MainOpenFileDialog.FileName = view.MainSaveFileDialog.FileName;
            OpenFileFromFilename( view.MainSaveFileDialog.FileName );
        }

        /// <summary>
        /// Menuが呼び出す終了イベントハンドラ(ControlManager.CloseAllFramesを実行する)
        /// </summary>
        public void MenuExitEventHandler( object sender, EventArgs e )
        {
            controlManager.CloseAllFrames();
        }

        /// <summary>
        /// Menuが呼び出す新規生成イベントハンドラ
        /// </summary>
        public void MenuCCreateEventHandler( object sender, EventArgs e )
        {
            view.CreateImageFile();
            // ImageControllerのImageViewにもロードする
            controlManager.ImageController.ImageView.SetDisplayImage( view.MainImage );
        }

        /// <summary>
        /// Menuが呼び出すクリップボードへのコピー動作
        /// </summary>
        public void MenuCCopyEventHandler( object sender, EventArgs e )
        {
            // A trim that gave no image leaves no display image, and so nothing to copy.
            if( view.MainImage == null || controlManager.ImageController.ImageView.DisplayImage == null )    return;
            // WindowsのClipboardにサムネイルイメージをコピーする
            Clipboard.SetDataObject( controlManager.ImageController.ImageView.DisplayImage, true );
        }

        /// <summary>
        /// Menuが呼び出す画像表示/非表示イベントハンドラ
        /// </summary>
        public void MenuShowHideImageEventHandler( object sender, EventArgs e )
        {
            // 表示されているかどうかで振り分け
            if( controlManager.ImageController.ImageView.Visible )
            {
                controlManager.ImageController.ImageView.Hide();
            }
            else
            {
                controlManager.ImageController.ImageView.Show();
            }
        }

        /// <summary>
        /// Menuが呼び出すトリミング処理
        /// </summary>
        public void MenuTrimmingEventHandler( object sender, EventArgs e )
        {
            if( view.MainImage == null )     return;

            // DateTime ticks are 100 ns, so dividing the difference by TicksPerMillisecond gives
            // milliseconds; 2,500,000 ticks, for example, is 250 ms.
            long time = DateTime.Now.Ticks;
            // Whatever the trimmer returns, including null, replaces the display image; the window
            // is then shown so the result can be seen.
            controlManager.ImageController.ImageView.SetDisplayImage(
                controlManager.Trimmer.ExecuteTrimming( view.MainImage )
            );
            long deltaTime = DateTime.Now.Ticks - time;
            if( ! controlManager.ImageController.ImageView.Visible )
            {
                controlManager.ImageController.ImageView.Show();
            }
            // The timing and the size change are logged only when a display image exists, and
            // TrimSize is read from the trimmer after the run.
            if( controlManager.ImageController.ImageView.DisplayImage != null )
            {
            view.AppendMessage( ResourcesManager.GetResourceMessage("TBM002") + " (" + (deltaTime / TimeSpan.TicksPerMillisecond) + " [ms])" );
            view.AppendMessage( view.MainImage.Size.ToString() + " to " + controlManager.Trimmer.TrimSize.ToString(), Constants.VALUE_INDENT );
            }
        }

        /// <summary>
        /// Menuが呼び出す再描画動作
        /// </summary>
        public void MenuRedrawEventHandler( object sender, EventArgs e )
        {
            if( view.MainImage == null )    return;
            // Redraw replaces the display image with the untrimmed MainImage, which undoes an
            // earlier trim in the image window.
            controlManager.ImageController.ImageView.SetDisplayImage( view.MainImage );
            if( ! controlManager.ImageController.ImageView.Visible )
            {
                controlManager.ImageController.ImageView.Show();
            }
        }
        /// <summary>
        /// バッチ処理
        /// </summary>
        public void MenuBatchEventHandler( object sender, EventArgs e )
        {
            // All checks, prompts and logging for the batch run happen in ControlManager.
            controlManager.ExecuteBatchConversion();
        }
        /// <summary>
        /// Helpの表示
        /// </summary>
        public void MenuHelpEventHandler( object sender, EventArgs e )
        {
        }
        /// <summary>
        /// Webページへ飛ぶ
        /// </summary>
        public void MenuShowWebEventHandler( object sender, EventArgs e )
        {
            try
            {
                // Any failure to launch the page is swallowed, so the menu item then does nothing.
                Process.Start( "http://homepage.example/~imagetool/" );
            }
            catch
            {
            }
        }
        /// <summary>
        /// Aboutダイアログの表示
        /// </summary>
        public void MenuAboutEventHandler( object sender, EventArgs e )
        {
            string  message = "Automatic Image Trimming Tool" + Environment.NewLine;
            message += "ImageTrimmer ";
            message += "V1.11  ";
            message += "[20 May 2004]" + Environment.NewLine;
            message += Environment.NewLine;
            message += "Copyright (C) 2004 by " + "Syretra";
            MessageBox.Show( view, message, ResourcesManager.GetResourceMessage("MBC000"), MessageBoxButtons.OK, MessageBoxIcon.Information );

        }
        /// <summary>
        /// サムネイル生成の中断用コールバック
        /// </summary>
        public bool ThumbnailCallback()
        {
            // When this is passed as the abort callback of Image.GetThumbnailImage, returning
            // false means generation is never cancelled.
            return false;
        }
        /// <summary>
        /// ToolBarが押されたときのイベントハンドラ
        /// </summary>
        public void MainToolBarButtonClickEventHandler( object sender, ToolBarButtonClickEventArgs e )
        {
            // The status text is cleared first. The button's position in the toolbar, not the
            // button itself, picks the action, so reordering buttons changes what they do;
            // positions not listed, such as 2 and 6, do nothing.
            SetStatusBarText( string.Empty );
            // toolbar index->function
            switch( view.MainToolBar.Buttons.IndexOf( e.Button ) )
            {
            case 0: // Open
                MenuOpenEventHandler( this, EventArgs.Empty );
                break;
            case 1: // SaveAs
                MenuSaveAsEventHandler( this, EventArgs.Empty );
                break;
            case 3: // ImageVisible
                MenuShowHideImageEventHandler( this, EventArgs.Empty );
                break;
            case 4: // Trimming
                MenuTrimmingEventHandler( this, EventArgs.Empty );
                break;
            case 5: // Redraw
                MenuRedrawEventHandler( this, EventArgs.Empty );
                break;
            case 7: // Batch conversion
                MenuBatchEventHandler( this, EventArgs.Empty );
                break;
            }
            return;
        }

        /// <summary>
        /// ドラッグが開始されたときに制御が渡されるイベント
        /// </summary>
        public void DragEnterEventHandler( object sender, DragEventArgs e )
        {
            // Only file drops are accepted; Copy shows the copy cursor, and None rejects any other
            // data.
            if( e.Data.GetDataPresent( DataFormats.FileDrop ) )
            {
                e.Effect = DragDropEffects.Copy;    // Fileならばカーソルの表示を変える
            }
            else
            {
                e.Effect = DragDropEffects.None;    // Fileではなければ受け付けない
            }
        }

        /// <summary>
        /// ドロップされたときに制御が渡されるイベント
        /// </summary>
        public void DragDropEventHandler( object sender, DragEventArgs e )
        {
            if( e.Data.GetDataPresent( DataFormats.FileDrop ) )
            {
                string[] filenames = (string[])e.Data.GetData( DataFormats.FileDrop );
                // Only the first dropped file is opened; on success it becomes the open dialog's
                // file name, and so the Save As default, and the window is raised.
                if( OpenFileFromFilename( filenames[0] ) )
                {
                    view.MainOpenFileDialog.FileName = filenames[0];
                    view.BringToFront();
                }
            }
            return;
        }

        /// <summary>
        /// キーが押されたときに制御が渡されるイベント
        /// </summary>
        public void FormKeyEventHandler( object sender, KeyEventArgs e )
        {
            if( e.KeyCode == Keys.Escape )
            {
                // Escape only sets the shared flag; ExecuteBatchConversion checks it after it
                // finishes each file and then stops the run.
                this.controlManager.IsUserCancel = true;
            }
        }
    }   // MainFrameControllerクラス終わり
}   // Syretra.Tools.ImageTrimmer 名前空間終わり

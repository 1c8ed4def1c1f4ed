/*
 * Builds the application's main window and holds the image being worked on. The constructor
 * creates the menu bar, a top panel with a thumbnail box and an image-information grid, a two-page
 * tab control (settings grid and read-only message log), a toolbar and a status bar, and hands
 * their events to the MainFrameController it receives. The current bitmap, its thumbnail and one
 * shared ImageInformation object are filled by LoadImageFile or CreateImageFile (clipboard) and
 * cleared by CloseImageFile. Each of these ends in ReflectImageToGui, which enables the
 * image-dependent menu items and toolbar buttons only while a bitmap is held. The static
 * constructor looks up GDI+ encoders for four formats, and those results later shape the lazily
 * built open and save dialog filters.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Syretra.Tools.ImageTrimmer.Model;

namespace Syretra.Tools.ImageTrimmer.Design {

	/// <summary>
	/// メインフレームクラスです。
	/// </summary>
	public class MainFrame : System.Windows.Forms.Form
	{
		// 定数
		/// <summary>
		/// プログラムのパディング値を取得します。
		/// </summary>
		public const int DOCK_PADDING_VALUE = 2;
		/// <summary>
		/// サムネイルイメージのサイズを取得します。
		/// </summary>
		public const int THUMBNAIL_IMAGE_SIZE = 160;
		/// <summary>
		/// 対応フォーマット一覧を取得します。
		/// </summary>
		public static readonly System.Drawing.Imaging.ImageFormat[] ValidImageFormat;
		/// <summary>
		/// 対応フォーマットのイメージエンコーダ情報を取得します。
		/// </summary>
		public static readonly System.Drawing.Imaging.ImageCodecInfo[] ValidImageCodecInfo;
		/// <summary>
		/// 活性状態を切り替えるメニュー項目のインデックスを取得します。
		/// </summary>
		private readonly int[] EnableIndexMenuBar = { 0, 1, 0, 2, 1, 0, 1, 2, 1, 3 };
		/// <summary>
		/// 活性状態を切り替えるツールバーボタンのインデックスを取得します。
		/// </summary>
		private readonly int[] EnableIndexToolbar = { 1, 3, 4, 5 };

		// 変数
		/// <summary>
		/// コントローラを取得します。
		/// </summary>
		private MainFrameController controller;
		/// <summary>
		/// ツールバーを取得します。
		/// </summary>
		private ToolBar toolBar;
		/// <summary>
		/// ステータスバーを取得します。
		/// </summary>
		private StatusBar statusBar;
		/// <summary>
		/// インフォメーショングリッドを取得します。
		/// </summary>
		private PropertyGrid informationGrid;
		/// <summary>
		/// セットアップグリッドを取得します。
		/// </summary>
		private PropertyGrid setupGrid;
		/// <summary>
		/// サムネイルイメージボックスを取得します。
		/// </summary>
		private PictureBox thumbnailImageBox;
		/// <summary>
		/// メッセージボックスを取得します。
		/// </summary>
		private RichTextBox messageBox;
		/// <summary>
		/// タブコントロールを取得します。
		/// </summary>
		private TabControl tabControl;
		/// <summary>
		/// Resource keys for the tab captions, one TabPage per key. SetPanelRoot puts the setup
		/// grid on TabPages[0] and the message box on TabPages[1], so this order decides which page
		/// holds which control.
		/// </summary>
		private static readonly string[] TabNames = { "TCT000", "TCT001" };
		/// <summary>
		/// Resource keys for the three top-level menus. SetMenuBar fills entries 0, 1 and 2 with
		/// the file, tool and help items, and the index pairs in EnableIndexMenuBar and the path in
		/// SetEnableMenuBar depend on this order.
		/// </summary>
		private static readonly string[] MenuNames = { "MMN000", "MMN001", "MMN002" };
		/// <summary>
		/// オープンファイルのダイアログを取得します。
		/// </summary>
		private OpenFileDialog openFileDialog;
		/// <summary>
		/// セーブファイルのダイアログを取得します。
		/// </summary>
		private SaveFileDialog saveFileDialog;
		/// <summary>
		/// 画像を取得します。
		/// </summary>
		private Bitmap image = null;
		/// <summary>
		/// サムネイル画像を取得します。
		/// </summary>
		private Bitmap thumbnailImage = null;
		/// <summary>
		/// 画像情報クラスを取得します。
		/// </summary>
		private ImageInformation imageInfo = null;

		/// <summary>
		/// ツールバーコントロールを取得します。
		/// </summary>
		public ToolBar MainToolBar {
			get { return this.toolBar; }
		}
		/// <summary>
		/// ステータスバーコントロールを取得します。
		/// </summary>
		public StatusBar MainStatusBar {
			get { return this.statusBar; }
		}
		/// <summary>
		/// 画像情報プロパティーグリッドコントロールを取得します。
		/// </summary>
		public PropertyGrid MainInformationGrid {
			get { return this.informationGrid; }
		}
		/// <summary>
		/// 設定プロパティーグリッドコントロールを取得します。
		/// </summary>
		public PropertyGrid MainSetupGrid {
			get { return this.setupGrid; }
		}
		/// <summary>
		/// サムネイル画像ボックスコントロールを取得します。
		/// </summary>
		public PictureBox MainThumbnailImageBox {
			get { return this.thumbnailImageBox; }
		}
		/// <summary>
		/// メッセージボックスコントロールを取得します。
		/// </summary>
		public RichTextBox MainMessageBox {
			get { return this.messageBox; }
		}
		/// <summary>
		/// タブコントロールを取得します。
		/// </summary>
		public TabControl MainTabControl {
			get { return this.tabControl; }
		}
		/// <summary>
		/// 処理対象のビットマップイメージを取得します。
		/// </summary>
		public Bitmap MainImage
		{
			// Null whenever no image is loaded, including right after construction and after
			// CloseImageFile.
			get { return this.image; }
		}
		/// <summary>
		/// サムネイル用のビットマップイメージを取得します。
		/// </summary>
		public Bitmap MainThumbnailImage
		{
			get { return this.thumbnailImage; }
		}
		/// <summary>
		/// 画像情報のインスタンスを取得します。
		/// </summary>
		public ImageInformation MainImageInfo
		{
			get { return this.imageInfo; }
		}
		/// <summary>
		/// ファイル読込用のダイアログを取得します。
		/// </summary>
		public OpenFileDialog MainOpenFileDialog {
			get {
				// Built on first access and then reused, so later calls get the same dialog with
				// whatever file name and filter the user last chose. The constructor sets this
				// field to null, so the first call always runs SetOpenDialog.
				if (this.openFileDialog == null) {
						this.SetOpenDialog();
				}
				return this.openFileDialog;
			}
		}
		/// <summary>
		/// 保存用のダイアログを取得します。
		/// </summary>
		public SaveFileDialog MainSaveFileDialog {
			get {
				// Same lazy pattern as the open dialog; SetSaveDialog needs ValidImageCodecInfo,
				// which the static constructor has filled by then.
				if (this.saveFileDialog == null) {
						SetSaveDialog();
				}
				return this.saveFileDialog;
			}
		}

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		static MainFrame()
		{
			// The two arrays line up index by index: ValidImageCodecInfo[i] is the encoder for
			// ValidImageFormat[i]. An entry is null when GDI+ reports no encoder for that format,
			// and both dialog filter builders skip null entries.
			ValidImageFormat = new ImageFormat[] {
				ImageFormat.Bmp,
				ImageFormat.Jpeg,
				ImageFormat.Png,
				ImageFormat.Tiff
			};
			ValidImageCodecInfo = new ImageCodecInfo[] {
				MainFrame.GetImageEncoderInformation(ValidImageFormat[0]),
				MainFrame.GetImageEncoderInformation(ValidImageFormat[1]),
				MainFrame.GetImageEncoderInformation(ValidImageFormat[2]),
				MainFrame.GetImageEncoderInformation(ValidImageFormat[3])
			};
		}

		/// <summary>
		/// 指定したコントローラで初期化を行います。
		/// </summary>
		/// <param name="controller">コントローラ</param>
		public MainFrame(MainFrameController controller)
		{
			this.controller = controller;

			// The icon comes from the controller's resources, so controller.AllControlManager must
			// already be usable when the frame is built.
			this.Size = new System.Drawing.Size(420, 480);
			this.Name = "ImageTrimmer";
			this.Text = "ImageTrimmer";
			this.Icon = controller.AllControlManager.Resources.IconApplication;
			// MenuComplete goes to one controller handler, and every menu item's Select event is
			// wired to MenuSelectEventHandler in the Create...MenuItem methods.
			this.MenuComplete += new EventHandler(controller.MenuUnselectEventHandler);
			// KeyPreview makes the form receive key presses before the focused child control, so
			// FormKeyEventHandler sees keys typed anywhere in the window.
			this.KeyPreview = true;
			this.KeyDown += new KeyEventHandler(controller.FormKeyEventHandler);

			image = null;
			thumbnailImage = null;
			// The ImageInformation object must exist before SetPanelRoot, which binds
			// informationGrid to it. After this it is reset with Initialize and refilled rather
			// than replaced.
			imageInfo = new ImageInformation();
			this.openFileDialog = null;
			this.saveFileDialog = null;
			
			// SetMenuBar and SetToolBar each disable their image-dependent entries as they finish,
			// so the window opens with those entries inactive. Because WinForms docks the last
			// added control first, the status bar and toolbar (added after the panel and tab
			// control) take the outer edges, the tip panel sits below the toolbar, and the tab
			// control fills the rest.
			this.SuspendLayout();
			this.SetMenuBar();
			this.SetPanelRoot();
			this.SetToolBar();
			this.SetStatusBar();
			this.ResumeLayout(false);

			// コマンドラインを参照して初期ファイルを指定する
			string[] commandLine = System.Environment.GetCommandLineArgs();
			// Element 0 of GetCommandLineArgs is the program itself, so a file is loaded only when
			// at least one argument follows. Only the last argument is used: with
			// "ImageTrimmer.exe a.png b.png", only b.png is loaded.
			if (1 < commandLine.Length) {
			    this.LoadImageFile(commandLine[commandLine.Length - 1]);
			}
		}

		/// <summary>
		/// メニューバーのアイテムを作成し、設定します。
		/// </summary>
		private void SetMenuBar()
		{
			// One top-level item per MenuNames key, three in all, captioned from resources.
			MenuItem[] items = new MenuItem[MenuNames.Length];
			for (int i=0; i<items.Length; i++) {
				string message = ResourcesManager.GetResourceMessage(MenuNames[i]);
				items[i] = new MenuItem(message);
			}

			MainMenu mainMenu = new MainMenu();
			mainMenu.MenuItems.AddRange(items);
			mainMenu.MenuItems[0].MenuItems.AddRange(CreateFileMenuItem());
			mainMenu.MenuItems[1].MenuItems.AddRange(CreateToolMenuItem());
			mainMenu.MenuItems[2].MenuItems.AddRange(CreateHelpMenuItem());

			this.Menu = mainMenu;
			// No image is loaded yet, so the image-dependent items start disabled.
			this.SetEnableMenuBar(false);
		}

		/// <summary>
		/// メニューバーの活性状態を設定します。
		/// </summary>
		/// <param name="isEnabled">メニューバーの活性状態</param>
		public void SetEnableMenuBar(bool isEnabled)
		{
			// EnableIndexMenuBar is read in pairs (top-level index, sub-item index): (0,1) and
			// (0,2) are the File items wired to MenuCloseEventHandler and MenuSaveAsEventHandler,
			// and (1,0), (1,2), (1,3) are the Tool items wired to the show/hide, trimming and
			// redraw handlers. Open, Exit, Batch and the help items are never touched here.
			for (int i=0; i<this.EnableIndexMenuBar.Length; i+=2) {
				this.Menu.MenuItems[EnableIndexMenuBar[i]].MenuItems[EnableIndexMenuBar[i+1]].Enabled = isEnabled;
			}
			// File item 4 is the clipboard submenu, and its item 1 is the one wired to
			// MenuCCopyEventHandler. Item 0 of that submenu stays enabled so an image can be
			// created from the clipboard while none is loaded.
			this.Menu.MenuItems[0].MenuItems[4].MenuItems[1].Enabled = isEnabled;
		}

		/// <summary>
		/// ファイルメニュー用のメニューアイテムを作成します。
		/// </summary>
		/// <returns>ファイルメニュー用のメニューアイテム</returns>
		private VerboseMenuItem[] CreateFileMenuItem()
		{
			// Positions matter: 3 and 5 are "-" entries, which WinForms shows as separators, 4
			// must stay the clipboard submenu, and 1 and 2 are toggled through EnableIndexMenuBar.
			VerboseMenuItem[] items = new VerboseMenuItem[7];

			items[0] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN100"));
			items[0].Description = ResourcesManager.GetResourceMessage("MMT100");
			items[0].Shortcut = Shortcut.CtrlO;
			items[0].Click += new EventHandler(controller.MenuOpenEventHandler);
			items[0].Select += new EventHandler(controller.MenuSelectEventHandler);

			items[1] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN101"));
			items[1].Description = ResourcesManager.GetResourceMessage("MMT101");
			items[1].Click += new EventHandler(controller.MenuCloseEventHandler);
			items[1].Select += new EventHandler(controller.MenuSelectEventHandler);

			items[2] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN102"));
			items[2].Description = ResourcesManager.GetResourceMessage("MMT102");
			items[2].Shortcut = Shortcut.CtrlS;
			items[2].Click += new EventHandler(controller.MenuSaveAsEventHandler);
			items[2].Select += new EventHandler(controller.MenuSelectEventHandler);

			items[3] = new VerboseMenuItem("-");

			// This entry only opens the submenu; it has no Description, Shortcut or handlers of
			// its own.
			items[4] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN003"));
			items[4].MenuItems.AddRange(CreateClipboardMenuItem());

			items[5] = new VerboseMenuItem("-");

			items[6] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN103"));
			items[6].Description = ResourcesManager.GetResourceMessage("MMT103");
			items[6].Click += new EventHandler(controller.MenuExitEventHandler);
			items[6].Select += new EventHandler(controller.MenuSelectEventHandler);

			return items;
		}

		/// <summary>
		/// クリップボード用のメニューアイテムを作成します。
		/// </summary>
		/// <returns>クリップボードメニュー用のメニューアイテム</returns>
		private VerboseMenuItem[] CreateClipboardMenuItem()
		{
			// Two entries: index 0 is wired to MenuCCreateEventHandler and index 1 to
			// MenuCCopyEventHandler; only index 1 is toggled by SetEnableMenuBar.
			VerboseMenuItem[] items = new VerboseMenuItem[2];

			items[0] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN104"));
			items[0].Description = ResourcesManager.GetResourceMessage("MMT104");
			items[0].Shortcut = Shortcut.CtrlShiftV;
			items[0].Click += new EventHandler(controller.MenuCCreateEventHandler);
			items[0].Select += new EventHandler(controller.MenuSelectEventHandler);

			items[1] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN105"));
			items[1].Description = ResourcesManager.GetResourceMessage("MMT105");
			items[1].Shortcut = Shortcut.CtrlShiftC;
			items[1].Click += new EventHandler(controller.MenuCCopyEventHandler);
			items[1].Select += new EventHandler(controller.MenuSelectEventHandler);

			return items;
		}

		/// <summary>
		/// ツールメニュー用のメニューアイテムを作成します。
		/// </summary>
		/// <returns>ツールメニュー用のメニューアイテム</returns>
		private VerboseMenuItem[] CreateToolMenuItem()
		{
			// Separators sit at 1 and 4. Entries 0, 2 and 3 are toggled by SetEnableMenuBar, while
			// entry 5 (MenuBatchEventHandler) stays enabled with or without an image.
			VerboseMenuItem[] items = new VerboseMenuItem[6];

			items[0] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN200"));
			items[0].Description = ResourcesManager.GetResourceMessage("MMT200");
			items[0].Shortcut = Shortcut.F4;
			items[0].Click += new EventHandler(controller.MenuShowHideImageEventHandler);
			items[0].Select += new EventHandler(controller.MenuSelectEventHandler);

			items[1] = new VerboseMenuItem("-");

			items[2] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN201"));
			items[2].Description = ResourcesManager.GetResourceMessage("MMT201");
			items[2].Shortcut = Shortcut.F5;
			items[2].Click += new EventHandler(controller.MenuTrimmingEventHandler);
			items[2].Select += new EventHandler(controller.MenuSelectEventHandler);

			items[3] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN202"));
			items[3].Description = ResourcesManager.GetResourceMessage("MMT202");
			items[3].Shortcut = Shortcut.F7;
			items[3].Click += new EventHandler(controller.MenuRedrawEventHandler);
			items[3].Select += new EventHandler(controller.MenuSelectEventHandler);

			items[4] = new VerboseMenuItem("-");

			items[5] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN203"));
			items[5].Description = ResourcesManager.GetResourceMessage("MMT203");
			items[5].Shortcut = Shortcut.CtrlB;
			items[5].Click += new EventHandler(controller.MenuBatchEventHandler);
			items[5].Select += new EventHandler(controller.MenuSelectEventHandler);

			return items;
		}

		/// <summary>
		/// ヘルプメニュー用のメニューアイテムを作成します。
		/// </summary>
		/// <returns>ヘルプメニュー用のメニューアイテム</returns>
		private VerboseMenuItem[] CreateHelpMenuItem()
		{
			VerboseMenuItem[] items = new VerboseMenuItem[4];

			items[0] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN300"));
			items[0].Description = ResourcesManager.GetResourceMessage("MMT300");
			items[0].Shortcut = Shortcut.F1;
			// SetEnableMenuBar leaves the help menu alone, so this item keeps the disabled state
			// set here.
			items[0].Enabled = false;
			items[0].Click += new EventHandler(controller.MenuHelpEventHandler);
			items[0].Select += new EventHandler(controller.MenuSelectEventHandler);

			items[1] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN301"));
			items[1].Description = ResourcesManager.GetResourceMessage("MMT301");
			items[1].Click += new EventHandler(controller.MenuShowWebEventHandler);
			items[1].Select += new EventHandler(controller.MenuSelectEventHandler);

			items[2] = new VerboseMenuItem("-");

			items[3] = new VerboseMenuItem(ResourcesManager.GetResourceMessage("MMN302"));
			items[3].Description = ResourcesManager.GetResourceMessage("MMT302");
			items[3].Click += new EventHandler(controller.MenuAboutEventHandler);
			items[3].Select += new EventHandler(controller.MenuSelectEventHandler);

			return items;
		}

		/// <summary>
		/// ベース用のパネルにマージンやフォームを配置します。
		/// </summary>
		private void SetPanelRoot()
		{
			// 情報パネル
			Panel tipPanel = new Panel();
			tipPanel.Dock = DockStyle.Top;
			tipPanel.DockPadding.All = MainFrame.DOCK_PADDING_VALUE;
			// 170 is the 160-pixel thumbnail area plus room for the border and the 2-pixel dock
			// padding on each side.
			tipPanel.Size = new System.Drawing.Size(170, 170);			

			// 画像情報用グループボックス
			GroupBox optionGroupBox = new GroupBox();
			optionGroupBox.FlatStyle = FlatStyle.System;
			optionGroupBox.Dock = DockStyle.Fill;
			optionGroupBox.TabStop = true;
			optionGroupBox.TabIndex = 0;
			optionGroupBox.Text = ResourcesManager.GetResourceMessage("GBC000");
			// 画像情報グリッド
			this.informationGrid = new PropertyGrid();
			this.informationGrid.Dock = DockStyle.Fill;
			this.informationGrid.TabStop = true;
			this.informationGrid.TabIndex = 0;
			this.informationGrid.HelpVisible = false;
			this.informationGrid.LargeButtons = false;
			this.informationGrid.ToolbarVisible = false;
			this.informationGrid.PropertySort = PropertySort.Categorized;
			// Binds the grid to the shared ImageInformation instance; ReflectImageToGui re-binds
			// the same object and refreshes it after each change.
			this.informationGrid.SelectedObject = this.imageInfo;
			
			optionGroupBox.Controls.Add(informationGrid);
			tipPanel.Controls.Add(optionGroupBox);

			// サムネイル
			this.thumbnailImageBox = new PictureBox();
			this.thumbnailImageBox.Dock = DockStyle.Left;
			this.thumbnailImageBox.TabStop = false;
			this.thumbnailImageBox.BorderStyle = BorderStyle.Fixed3D;
			this.thumbnailImageBox.SizeMode = PictureBoxSizeMode.CenterImage;
			this.thumbnailImageBox.Image = thumbnailImage;
			// Size first takes the panel's size, then ClientSize fixes the inner area at 160 by
			// 160, so the 3D border is added outside the thumbnail area. Left docking then lets
			// the height follow the panel.
			this.thumbnailImageBox.Size = tipPanel.Size;
			this.thumbnailImageBox.ClientSize = new System.Drawing.Size(MainFrame.THUMBNAIL_IMAGE_SIZE, MainFrame.THUMBNAIL_IMAGE_SIZE);
			// Dropping files is handled only on the thumbnail box, through the controller's drag
			// handlers.
			this.thumbnailImageBox.AllowDrop = true;
			this.thumbnailImageBox.DragEnter += new DragEventHandler(controller.DragEnterEventHandler);
			this.thumbnailImageBox.DragDrop += new DragEventHandler(controller.DragDropEventHandler);

			tipPanel.Controls.Add(thumbnailImageBox);

			// タブコントロール
			this.tabControl = new TabControl();
			this.tabControl.Dock = DockStyle.Fill;
			this.tabControl.SizeMode = TabSizeMode.FillToRight;
			this.tabControl.Alignment = TabAlignment.Top;
			this.tabControl.Multiline = false;
			this.tabControl.HotTrack = true;
			
			// One page per TabNames entry; the captions come from resources.
			for (int tabIndex=0; tabIndex<MainFrame.TabNames.Length; tabIndex++) {
				TabPage tabPage = new TabPage();
				tabPage.Text = ResourcesManager.GetResourceMessage(MainFrame.TabNames[tabIndex]);
				tabControl.Controls.Add(tabPage);
			}
			
			// 設定用グループボックス
			GroupBox setupGroupBox = new GroupBox();
			setupGroupBox.FlatStyle = FlatStyle.System;
			setupGroupBox.Dock = DockStyle.Fill;
			setupGroupBox.TabStop = true;
			setupGroupBox.TabIndex = 1;
			setupGroupBox.Text = ResourcesManager.GetResourceMessage("GBC001");
			// セットアップグリッド
			this.setupGrid = new PropertyGrid();
			this.setupGrid.Dock = DockStyle.Fill;
			this.setupGrid.TabStop = true;
			this.setupGrid.TabIndex = 0;
			this.setupGrid.HelpVisible = true;
			this.setupGrid.LargeButtons = false;
			this.setupGrid.ToolbarVisible = false;
			this.setupGrid.PropertySort = PropertySort.Categorized;
			// The grid edits the controller's ConvertOptions object directly, so changes made here
			// are visible to that object at once.
			this.setupGrid.SelectedObject = controller.AllControlManager.ConvertOptions;

			setupGroupBox.Controls.Add(setupGrid);
			tabControl.TabPages[0].Controls.Add(setupGroupBox);

			// メッセージ用グループボックス
			GroupBox messageGroupBox = new GroupBox();
			messageGroupBox.FlatStyle = FlatStyle.System;
			messageGroupBox.Dock = DockStyle.Fill;
			messageGroupBox.TabStop = true;
			messageGroupBox.TabIndex = 0;
			messageGroupBox.Text = ResourcesManager.GetResourceMessage("GBC002");

			// メッセージボックス
			this.messageBox = new RichTextBox();
			this.messageBox.Dock = DockStyle.Fill;
			this.messageBox.BorderStyle = BorderStyle.Fixed3D;
			this.messageBox.TabStop = true;
			this.messageBox.TabIndex = 0;
			this.messageBox.AutoWordSelection = true;
			this.messageBox.DetectUrls = true;
			this.messageBox.ReadOnly = true;
			// No wrapping, so long log lines scroll horizontally instead of breaking.
			this.messageBox.WordWrap = false;
			this.messageBox.Text = string.Empty;

			messageGroupBox.Controls.Add(messageBox);
			tabControl.TabPages[1].Controls.Add(messageGroupBox);

			// フォーム全体にコントロールを登録
			base.Controls.AddRange(new Control[] { tabControl, tipPanel });
		}

		/// <summary>
		/// ツールバーを作成し、設定します。
		/// </summary>
		private void SetToolBar()
		{
			// Tooltip texts reuse the menu description keys, and "-" marks a separator. The
			// resulting buttons are 0 open, 1 save, 2 separator, 3 to 5 the three tool items, 6
			// separator, 7 batch.
			string[] imageAttributes = new string[] {
				"MMT100", "MMT102", "-",
				"MMT200", "MMT201", "MMT202", "-",
				"MMT203"
			};

			this.toolBar = new ToolBar();
			this.toolBar.Dock = DockStyle.Top;
			this.toolBar.Appearance = ToolBarAppearance.Flat;
			this.toolBar.ImageList = controller.AllControlManager.Resources.ImageListToolbar;
			this.toolBar.ShowToolTips = true;

			for (int i=0; i<imageAttributes.Length; i++) {
				ToolBarButton useButton = new ToolBarButton();
				if (imageAttributes[i] != "-") {
					// The image index is the button's position in this array, separators included,
					// so MMT200 at position 3 uses image 3 and MMT203 uses image 7; the image list
					// has to be laid out with that spacing.
					useButton.ImageIndex = i;
					useButton.ToolTipText = ResourcesManager.GetResourceMessage(imageAttributes[i]);
				}
				else {
					useButton.Style = ToolBarButtonStyle.Separator;
				}
				toolBar.Buttons.Add(useButton);
			}
			// All buttons share one click handler, which receives the clicked button in its event
			// arguments.
			this.toolBar.ButtonClick += new ToolBarButtonClickEventHandler(controller.MainToolBarButtonClickEventHandler);
			base.Controls.Add(toolBar);

			// Starts with the image-dependent buttons disabled, matching the menu bar.
			this.SetEnableToolbar(false);
		}

		/// <summary>
		/// ツールバーの活性状態を設定します。
		/// </summary>
		/// <param name="isEnabled">ツールバーの活性状態</param>
		public void SetEnableToolbar(bool isEnabled)
		{
			// EnableIndexToolbar holds button positions {1, 3, 4, 5}: save and the three tool
			// buttons, the same commands SetEnableMenuBar toggles. Open and batch (0 and 7) stay
			// enabled.
			for (int i=0; i<this.EnableIndexToolbar.Length; i++) {
				this.toolBar.Buttons[EnableIndexToolbar[i]].Enabled = isEnabled;
			}
		}

		/// <summary>
		/// ステータスバーを作成し、設定します。
		/// </summary>
		private void SetStatusBar()
		{
			this.statusBar = new StatusBar();
			this.statusBar.Dock = DockStyle.Bottom;
			this.statusBar.Text = string.Empty;
			this.statusBar.ShowPanels = true;

			StatusBarPanel statusBarPanel = new StatusBarPanel();
			statusBarPanel.BorderStyle = StatusBarPanelBorderStyle.Sunken;
			statusBarPanel.Text = string.Empty;
			// Spring makes the single panel take the whole width of the status bar.
			statusBarPanel.AutoSize = StatusBarPanelAutoSize.Spring;
			statusBar.Panels.Add(statusBarPanel);

			this.statusBar.PanelClick += new StatusBarPanelClickEventHandler(controller.StatusBarClickEventHandler);

			base.Controls.Add(statusBar);
		}

		/// <summary>
		/// ファイルを開く用のダイアログを作成・設定します。
		/// </summary>
		private void SetOpenDialog()
		{
			this.openFileDialog = new OpenFileDialog();
			this.openFileDialog.AddExtension = true;
			this.openFileDialog.CheckFileExists = true;
			this.openFileDialog.CheckPathExists = true;
			this.openFileDialog.Multiselect = false;
			this.openFileDialog.ShowReadOnly = false;
			this.openFileDialog.RestoreDirectory = false;
			this.openFileDialog.ShowHelp = false;
			this.openFileDialog.InitialDirectory = Application.StartupPath;

			// A filter is a chain of "text|pattern" pairs joined by "|". The open dialog lists the
			// combined all-images pair first, then one pair per available encoder (empty strings
			// for missing encoders are skipped), then an all-files pair.
			string filter = this.GetAllImageExtensions() + "|";
			string[] ext = GetImageExtension();
			for (int i=0; i<ext.Length; i++) {
				if (ext[i] != string.Empty) {
					filter += ext[i] + "|";
				}
			}
			filter += ResourcesManager.GetResourceMessage("FDT001") + " (*.*)|*.*";
			this.openFileDialog.Filter = filter;
			// FilterIndex is 1-based, so here the combined all-images entry is preselected.
			this.openFileDialog.FilterIndex = 1;
		}

		/// <summary>
		/// ファイル保存用のダイアログを作成・設定します。
		/// </summary>
		private void SetSaveDialog()
		{
			this.saveFileDialog = new SaveFileDialog();
			this.saveFileDialog.AddExtension = true;
			// The save dialog must accept names that don't exist yet, so only the folder is
			// checked; OverwritePrompt asks before replacing an existing file.
			this.saveFileDialog.CheckFileExists = false;
			this.saveFileDialog.CheckPathExists = true;
			this.saveFileDialog.CreatePrompt = false;
			this.saveFileDialog.OverwritePrompt = true;
			this.saveFileDialog.RestoreDirectory = false;
			this.saveFileDialog.ShowHelp = false;
			this.saveFileDialog.InitialDirectory = Application.StartupPath;

			// Unlike the open dialog there is no combined entry, so FilterIndex 1 preselects the
			// first encoder that exists, BMP whenever its encoder is present.
			string filter = string.Empty;
			string[] ext = GetImageExtension();
			for (int i=0; i<ext.Length; i++) {
				if (ext[i] != string.Empty) {
					filter += ext[i] + "|";
				}
			}
			filter += ResourcesManager.GetResourceMessage("FDT001") + " (*.*)|*.*";
			this.saveFileDialog.Filter = filter;
			this.saveFileDialog.FilterIndex = 1;
		}

		/// <summary>
		/// 対応するイメージの拡張子等を表す文字列を返します。
		/// </summary>
		/// <returns>対応フォーマットごとのフィルタ文字列</returns>
		private string[] GetImageExtension()
		{
			// 表示文字列： 対応拡張子
			string[] ext;
			// The result has the same length and order as ValidImageCodecInfo. Each entry is
			// "description label (patterns)|patterns" built from the codec's FormatDescription and
			// FilenameExtension, for PNG e.g. "PNG label (*.PNG)|*.PNG"; a null encoder gives an
			// empty string that callers skip.
			string exImage = ResourcesManager.GetResourceMessage("FDT000");
			
			// 拡張子文字列を生成
			ext = new string[ValidImageCodecInfo.Length];
			for (int i=0; i<ValidImageCodecInfo.Length; i++) {
				if (ValidImageCodecInfo[i] != null) {
					ext[i] = ValidImageCodecInfo[i].FormatDescription + " " +
								exImage + " (" + ValidImageCodecInfo[i].FilenameExtension + ")|" +
								ValidImageCodecInfo[i].FilenameExtension;
				}
				else {
					ext[i] = string.Empty;
				}
			}
			
			return ext;
		}

		/// <summary>
		/// 対応拡張子すべてのフィルタ文字列を返します。
		/// </summary>
		/// <returns>すべての対応フィルタ文字列</returns>
		private string GetAllImageExtensions()
		{
			string exImage = ResourcesManager.GetResourceMessage("FDT002");
			string all = string.Empty;
			for (int i=0; i<ValidImageCodecInfo.Length; i++) {
				// A missing encoder only leaves its own format out of the combined filter.
				if (ValidImageCodecInfo[i] != null) { 
					// Each pattern list is prefixed with ";", e.g. ";*.BMP;*.DIB;*.RLE;*.JPG..."
					// after the loop.
					all += ";" + ValidImageCodecInfo[i].FilenameExtension;
				}
			}
			// Drops the leading ";" so the joined pattern list starts with the first pattern.
			all = all.Substring(1);

			return exImage + " (" + all + ")|" + all;
		}

		/// <summary>
		/// 指定したイメージフォーマットに対応するイメージエンコーダの情報を返します。
		/// </summary>
		/// <param name="format">列挙子のフォーマット</param>
		/// <returns>イメージエンコーダの情報</returns>
		public static System.Drawing.Imaging.ImageCodecInfo GetImageEncoderInformation(System.Drawing.Imaging.ImageFormat format)
		{
			// Linear search of the installed encoders by FormatID against the format's Guid;
			// returns null when none matches. The static constructor calls this once per format,
			// fetching the encoder list afresh each time.
			System.Drawing.Imaging.ImageCodecInfo[] enCodec = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
			
			foreach (System.Drawing.Imaging.ImageCodecInfo codec in enCodec) {
				if (codec.FormatID == format.Guid) {
					return codec;
				}
			}

			return null;
		}

		/// <summary>
		/// 指定したフォーマットIDに対応するイメージデコーダの説明を返します。
		/// </summary>
		/// <param name="guid">フォーマットID</param>
		/// <returns>イメージデコーダの説明</returns>
		public static string GetImageDecoderInformation(System.Guid guid)
		{
			// Decoders are searched here, not encoders, because the Guid comes from a loaded
			// image's RawFormat. A format with no matching decoder is reported as the text
			// "Unknown".
			System.Drawing.Imaging.ImageCodecInfo[] deCodec = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders();
			
			foreach (System.Drawing.Imaging.ImageCodecInfo codec in deCodec) {
				if (codec.FormatID == guid) {
					return codec.FormatDescription;
				}
			}
			
			return "Unknown";
		}

		/// <summary>
		/// 指定したイメージファイル名からファイルを読み込みます。
		/// 読み込みに失敗した場合はfalseを返します。
		/// </summary>
		/// <param name="filename">イメージファイル名</param>
		/// <returns>true - 成功 / false - 失敗</returns>
		public bool LoadImageFile(string filename)
		{
			// Null, empty or missing file names return false before anything is disposed, so the
			// current image stays loaded.
			if ((filename == null) || (filename == string.Empty)) {
				return false;
			}

			FileInfo imageFileInfo = new FileInfo(filename);
			if (!imageFileInfo.Exists) {
				return false;
			}

			// The previous image is released before loading, so if LoadImage returns null the
			// frame no longer holds a usable image and falls into the failure branch.
			if (image != null) {
				image.Dispose();
			}
			image = this.controller.AllControlManager.LoadImage(filename);
			bool returnValue;
			if (image != null) {
				// Must follow the assignment above, because CreateThumbnailImage reads the new
				// image.
				CreateThumbnailImage();
				imageInfo.Filename = imageFileInfo.Name;
				// LastWriteTime is turned into text with the current culture's default format.
				imageInfo.Date = imageFileInfo.LastWriteTime.ToString();
				imageInfo.Location = imageFileInfo.DirectoryName;
				imageInfo.ImageSize = image.Size;
				imageInfo.Format = GetImageDecoderInformation(image.RawFormat.Guid);
				imageInfo.Pixel = image.PixelFormat;
				imageInfo.SetResolutionInformation(image.HorizontalResolution, image.VerticalResolution);
				returnValue = true;
			} else {
				// On failure the controller's close handler runs so that its own state matches a
				// closed image. imageInfo is then reset, and ReflectImageToGui disables the menus
				// and toolbar. At the start the controllers are still being built and have no image
				// to close, so the handler is skipped there.
				if (controller.MainView != null) {
					controller.MenuCloseEventHandler(this, EventArgs.Empty);
				}
				imageInfo.Initialize();
				returnValue = false;
			}
			ReflectImageToGui();
			return returnValue;
		}

		/// <summary>
		/// サムネイルイメージを生成します。
		/// </summary>
		private void CreateThumbnailImage()
		{
			// 現在のサムネイル画像を破棄
			if (thumbnailImage != null) {
				// The picture box may still show this bitmap until ReflectImageToGui assigns the
				// new one; every caller of this method calls ReflectImageToGui afterwards.
				thumbnailImage.Dispose();
				thumbnailImage = null;
			}
			if (image == null) {
				return;
			}

			// 長い辺を検出
			int longSide;
			// For a square image both sides are equal and the height is used, which gives the same
			// result.
			if (image.Width > image.Height) {
				longSide = image.Width;
			} else {
				longSide = image.Height;
			}

			// 長い辺がサムネイルサイズに収まるように縮小する
			if (longSide <= MainFrame.THUMBNAIL_IMAGE_SIZE) {
				// Images whose long side is already at most 160 are copied at full size, e.g.
				// 100x50 stays 100x50; the copy is a separate Bitmap and is disposed apart from
				// the image.
				thumbnailImage = new Bitmap(image);
			} else {
				// The long side is scaled to exactly THUMBNAIL_IMAGE_SIZE. For example, 800x600
				// gives a rate of 0.2 and a 160x120 thumbnail. A side that truncates to 0 can only
				// happen for extreme aspect ratios.
				double imageRate = (double)MainFrame.THUMBNAIL_IMAGE_SIZE / longSide;
				// The casts truncate, e.g. 1000x333 gives a rate of 0.16 and a 160x53 thumbnail.
				thumbnailImage = (Bitmap)image.GetThumbnailImage(
										(int)(image.Width * imageRate),
										(int)(image.Height * imageRate),
										new Image.GetThumbnailImageAbort(controller.ThumbnailCallback), 
										IntPtr.Zero);
			}
		}

		/// <summary>
		/// 現在編集中の画像を破棄します。
		/// </summary>
		public void CloseImageFile()
		{
			// Works with nothing loaded: the null checks skip disposal and the fields and grid are
			// reset anyway.
			if (image != null) {
				image.Dispose();
			}
			image = null;
			// The thumbnail is disposed with the image; the picture box lets go of it below.
			if (thumbnailImage != null) {
				thumbnailImage.Dispose();
			}
			thumbnailImage = null;
			imageInfo.Initialize();
			ReflectImageToGui();
		}

		/// <summary>
		/// 現在のメインイメージをGUIに反映させます。
		/// </summary>
		private void ReflectImageToGui()
		{
			// Menus and toolbar follow one rule: enabled exactly when a main image is held.
			this.SetEnableMenuBar(image != null);
			this.SetEnableToolbar(image != null);
			// Assigning null here clears the thumbnail box after a close or a failed load.
			thumbnailImageBox.Image = thumbnailImage;
			informationGrid.SelectedObject = imageInfo;
			// Under Mono the grid does not repaint for the same object, so it is refreshed by hand.
			informationGrid.Refresh();
		}

		/// <summary>
		/// メインイメージをクリップボードから生成します。
		/// </summary>
		/// <returns>true - 読み込み成功 / false - 読み込み失敗</returns>
		public bool CreateImageFile()
		{
			// Clipboard access in WinForms needs an STA thread. Without bitmap data the method
			// returns false and keeps the current image.
			IDataObject iData = Clipboard.GetDataObject();
			if (! iData.GetDataPresent(DataFormats.Bitmap)) {
				return false;
			}
			if (image != null) {
				image.Dispose();
			}
			// The previous image was disposed just above, so from here the frame holds only the
			// clipboard bitmap, or null.
			image = (System.Drawing.Bitmap)iData.GetData(DataFormats.Bitmap);
			bool returnValue;
			if (image != null) {
				this.CreateThumbnailImage();
				// Clipboard images have no file, so fixed placeholder texts are stored. The
				// capture time stands in for the file date, and "Unknown" matches
				// GetImageDecoderInformation's fallback text.
				imageInfo.Filename = "None";
				imageInfo.Date = DateTime.Now.ToString();
				imageInfo.Location = "Clipboard";
				imageInfo.ImageSize = image.Size;
				imageInfo.Format = "Unknown";
				imageInfo.Pixel = image.PixelFormat;
				imageInfo.SetResolutionInformation(image.HorizontalResolution, image.VerticalResolution);
				returnValue = true;
			} else {
				this.controller.MenuCloseEventHandler(this, EventArgs.Empty);
				imageInfo.Initialize();
				returnValue = false;
			}
			ReflectImageToGui();
			return returnValue;
		}

		/// <summary>
		/// メッセージボックスに指定した文字列を出力します。
		/// </summary>
		/// <param name="message">出力するメッセージ</param>
		public void AppendMessage(string message)
		{
			// A null message is ignored; every appended message ends with a line break.
			if (message == null) {
				return;
			}
			this.messageBox.AppendText(message + Environment.NewLine);
		}
		
		/// <summary>
		/// メッセージボックスに指定した色で指定した文字列を出力します。
		/// </summary>
		/// <param name="message">文字列</param>
		/// <param name="color">色</param>
		public void AppendMessage(string message, Color color)
		{
			if (message == null) {
				return;
			}
			// Color.Empty falls back to the system window text color.
			if (color == Color.Empty) {
				color = SystemColors.WindowText;
			}
			// After the append the selection color is set to the control's ForeColor, not to its
			// previous selection color.
			Color currentColor = this.messageBox.ForeColor;
			this.messageBox.SelectionColor = color;
			this.messageBox.AppendText(message + Environment.NewLine);
			this.messageBox.SelectionColor = currentColor;
		}

		/// <summary>
		/// メッセージボックスに指定した文字列を指定したインデントで出力します。
		/// </summary>
		/// <param name="message">文字列</param>
		/// <param name="indent">インデント</param>
		public void AppendMessage(string message, int indent)
		{
			if (message == null) {
				return;
			}
			// Negative indents are clamped to 0. SelectionIndent is in pixels and is set back to 0
			// after the append, so only this message is indented.
			if (indent < 0) {
				indent = 0;
			}
			this.messageBox.SelectionIndent = indent;
			this.messageBox.AppendText(message + Environment.NewLine);
			this.messageBox.SelectionIndent = 0;
		}
		
		/// <summary>
		/// メッセージボックスに指定した色、インデントで指定した文字列を出力します。
		/// </summary>
		/// <param name="message">文字列</param>
		/// <param name="color">色</param>
		/// <param name="indent">インデント</param>
		public void AppendMessage(string message, Color color, int indent)
		{
			if (message == null) {
				return;
			}
			// Applies the color fallback, the indent clamp and both resets of the two-argument
			// overloads together.
			if (color == Color.Empty) {
				color = SystemColors.WindowText;
			}
			if (indent < 0) {
				indent = 0;
			}
			Color currentColor = this.messageBox.ForeColor;
			this.messageBox.SelectionColor = color;
			this.messageBox.SelectionIndent = indent;
			this.messageBox.AppendText(message + Environment.NewLine);
			this.messageBox.SelectionColor = currentColor;
			this.messageBox.SelectionIndent = 0;
		}
	}
}

/*
 * Holds the data shown in a property grid: read-only details of a loaded image, the conversion
 * settings, and the batch settings that add the input and output folders. Each property's
 * GlobalizedProperty keys are looked up in the "iTrimmer" resource table to give its localized
 * name, description and category. MySize and MySizeConverter show the resolution as one "h, v"
 * text that expands into Horizontal and Vertical. ConvertInformation and BatchConvertInformation
 * set their starting values in Initialize, and those values equal the DefaultValue attributes, so
 * an untouched grid reports every setting as unchanged.
 */
namespace Syretra.Tools.ImageTrimmer.Model {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using Syretra.Tools.ImageTrimmer.Design;

    /// <summary>
    /// 画像の詳細情報を保持するクラスです。
    /// </summary>
    [DefaultProperty("Filename")]
    public partial class ImageInformation : GlobalizedObject {
	
	//--------------------------------------
	// FIELD
	//--------------------------------------
	private string		filename;
	private string		date;
	private string		location;

	private Size		size;
	private string		format;
	private PixelFormat	pixel;
	/// <summary>
	/// A struct held in a field, so SetResolutionInformation can change its parts in place; going
	/// through the Resolution getter would only change a copy.
	/// </summary>
	private MySize	resolution;

	//--------------------------------------
	// ACCESSOR
	//--------------------------------------
	
	[ReadOnly(true)]
	[GlobalizedProperty("PGP000", Description="PGD000", Category="PGC000", Table="iTrimmer")]
	public string Filename {
	    get { return this.filename; }
	    set { this.filename = value; }
	}

	/// <summary>
	/// ReadOnly only stops editing in the grid; the setters stay public so code can still fill in
	/// an image's details.
	/// </summary>
	[ReadOnly(true)]
	[GlobalizedProperty("PGP001", Description="PGD001", Category="PGC000", Table="iTrimmer")]
	public string Date {
	    get { return this.date; }
	    set { this.date = value; }
	}

	[ReadOnly(true)]
	[GlobalizedProperty("PGP002", Description="PGD002", Category="PGC000", Table="iTrimmer")]
	public string Location {
	    get { return this.location; }
	    set { this.location = value; }
	}

	[ReadOnly(true)]
	[GlobalizedProperty("PGP003", Description="PGD003", Category="PGC001", Table="iTrimmer")]
	public Size ImageSize {
	    get { return this.size; }
	    set { this.size = value; }
	}

	[ReadOnly(true)]
	[GlobalizedProperty("PGP006", Description="PGD006", Category="PGC001", Table="iTrimmer")]
	public string Format {
	    get { return this.format; }
	    set { this.format = value; }
	}
	
        [ReadOnly(true)]
	[GlobalizedProperty("PGP004", Description="PGD004", Category="PGC001", Table="iTrimmer")]
	public PixelFormat Pixel {
	    get { return this.pixel; }
	    set { this.pixel = value; }
	}

	[ReadOnly(true)]
	[GlobalizedProperty("PGP005", Description="PGD005", Category="PGC001", Table="iTrimmer")]
	public MySize Resolution {
	    get { return this.resolution; }
	    set { this.resolution = value; }
	}

	//--------------------------------------
	// CONSTRUCTOR
	//--------------------------------------
	/// <summary>
	/// 新しいインスタンスを初期化します。
	/// </summary>
	public ImageInformation() : base() {
	    Initialize();
	}
	
	//--------------------------------------
	// METHOD
	//--------------------------------------
	/// <summary>
	/// 解像度を設定します。
	/// </summary>
	/// <param name="h">水平解像度</param>
	/// <param name="v">垂直解像度</param>
	public void SetResolutionInformation(float h, float v) {
		// Writes to the field directly, because assigning a member of the struct returned by the
		// Resolution property does not compile.
		resolution.Horizontal = h;
		resolution.Vertical   = v;
	}
    }

    /// <summary>
    /// 実際はサイズを保持するだけの構造体です。
    /// <para>As such, it is just a structure that contains a size.</para>
    /// </summary>
    [TypeConverter(typeof(MySizeConverter))]
    [Description("Original size structure.")]
    public struct MySize {
	
	//プロパティ
	//
	private float horizontal;
	private float vertical;

	//アクセサ
	//
	[ReadOnly(true), DefaultValue(0f)]
	public float Horizontal {get{return(horizontal);} set{horizontal=value;}}
	[ReadOnly(true), DefaultValue(0f)]
	public float Vertical {get{return(vertical);} set{vertical=value;}}
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="h">水平方向の値</param>
	/// <param name="v">垂直方向の値</param>
	public MySize(float h ,float v) {
		horizontal = h;
		vertical = v;
	}
    } 

    /// <summary>
    /// Lets the grid show a MySize as one editable line and expand it into its two parts.
    /// </summary>
    public class MySizeConverter : TypeConverter {
	public override bool CanConvertFrom(ITypeDescriptorContext context, Type type) {
	    if (type == typeof(string)) {
		return true;
	    }
	    return base.CanConvertFrom(context, type);
	}

	public override bool CanConvertTo(ITypeDescriptorContext context, Type type) {
	    if (type == typeof(string)) {
		return true;
	    }
	    return base.CanConvertTo(context, type);
	}

	public override object ConvertFrom(ITypeDescriptorContext context,System.Globalization.CultureInfo info, object obj) {
	    if (obj is string) {
		string str = (string)obj;
		// The text must split into exactly two pieces: "72, 96" gives "72" and " 96", and
		// float.Parse accepts the leading space. Any other piece count falls through to the base
		// converter. A piece that is not a number makes float.Parse throw. Parsing uses the
		// current culture, not the info argument.
		string[] pieces = str.Split(',');
		if (pieces.Length == 2) {
		    float[] values = new float[2];
		    for (int i = 0; i < values.Length; i++) {
					values[i] = float.Parse(pieces[i]);
		    }
		    return new MySize(values[0], values[1]);
		}
	    }
            
	    return base.ConvertFrom(context,info,obj);
	}

	public override object ConvertTo(ITypeDescriptorContext context,System.Globalization.CultureInfo info,object obj, Type type) {
	    if (obj is MySize && type == typeof(string)) {
		MySize s = (MySize)obj;
		// Prints at most one decimal and drops a zero fraction: Horizontal 72 and Vertical 96.5
		// become "72, 96.5". This comma-and-space layout is what ConvertFrom splits on.
		return s.Horizontal.ToString("#0.#") + ", " + s.Vertical.ToString("#0.#");
	    }
	    
	    return base.ConvertTo(context,info,obj, type);
	}
     
	public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object obj,Attribute[] atr) {
	    PropertyDescriptorCollection all = TypeDescriptor.GetProperties(typeof(MySize), atr);
	    // Fixes the order of the sub-properties in the expanded grid row as Horizontal, then
	    // Vertical.
	    return all.Sort(new string[] {"Horizontal", "Vertical"});
	}
     
	public override bool GetPropertiesSupported(ITypeDescriptorContext context) {    
	    // Returning true makes the grid show a MySize value as an expandable node, using
	    // GetProperties for its children.
	    return true;
	}
    }

    
    /// <summary>
    /// 変更情報を保持するクラスです。
    /// </summary>
    [DefaultProperty("Threshold")]
	public class ConvertInformation : GlobalizedObject {

	//--------------------------------------
	// FIELD
	//--------------------------------------
	protected byte 			threshold;		/* 閾値 */
	protected ImageFormatType	format;			/* 変換後の画像形式 */
	/// <summary>
	/// Kept within 1 to 100 by the Quality setter; Initialize and SetValues write the field
	/// directly and skip that check.
	/// </summary>
	protected byte			quality;		/* 変換後の画質 (1-100) */
	private bool			exifDuplicate;
	protected ImageCompression	compression;		/* TIFF の圧縮形式 */

	//--------------------------------------
	// ACCESSOR
	//--------------------------------------
	
	/// <value>閾値を取得または設定します。</value>
	[DefaultValue((byte)0)]
	[GlobalizedProperty("PGP100", Description="PGD100", Category="PGC100", Table="iTrimmer")]
	public byte Threshold {
	    get { return this.threshold; }
	    set { this.threshold = value; }
	}
      
	/// <value>変換形式を取得または設定します。</value>
	[DefaultValue(ImageFormatType.PNG)]
	[GlobalizedProperty("PGP101", Description="PGD101", Category="PGC101", Table="iTrimmer")]
	public ImageFormatType Format {
	    get { return this.format; }
	    set { this.format = value; }
	}

	/// <value>JPEG のクオリティを取得または設定します。</value>
	[DefaultValue((byte)100)]
	[GlobalizedProperty("PGP102", Description="PGD102", Category="PGC101", Table="iTrimmer")]
	public byte Quality {
	    get {return this.quality; }
	    set {
		// Clamps out-of-range input rather than rejecting it: 0 becomes 1 and 150 becomes 100.
		if (value > 100)
		    value = 100;
		else if (value < 1)
		    value = 1;
		
		quality = value;
	    }
	}
    
	[DefaultValue(true)]
	[GlobalizedProperty("PGP107", Description="PGD107", Category="PGC101", Table="iTrimmer")]
	public bool ExifDuplicate {
	    get {return this.exifDuplicate; }
	    set {this.exifDuplicate = value; }
	}

	/// <value>TIFF の圧縮方法を取得または設定します。</value>
	[DefaultValue(ImageCompression.LZW)]
	[GlobalizedProperty("PGP103", Description="PGD103", Category="PGC101", Table="iTrimmer")]
	public ImageCompression Compression {
	    get { return this.compression; }
	    set { this.compression = value; }
	}

	//--------------------------------------
	// CONSTRUCTOR
	//--------------------------------------
	/// <summary>
	/// 新しいインスタンスを初期化します。
	/// <para>Initializes a new instance of this class.</para>
	/// </summary>
	public ConvertInformation() : base() {
	    Initialize();
	}

	//--------------------------------------
	// METHOD
	//--------------------------------------
	/// <summary>
	/// 初期化をします。
	/// </summary>
	public void Initialize() {
	    // These values must stay equal to the DefaultValue attributes above. If they differ, the
	    // grid treats a fresh object as modified and Reset restores a different value.
	    threshold = 0;
	    format = ImageFormatType.PNG;
	    quality = 100;
	    exifDuplicate = true;
	    compression = ImageCompression.LZW;
	}

	/// <summary>
	/// 情報をコピーします。
	/// </summary>
	public void SetValues(ConvertInformation info) {
	    // Reads the source through its getters, so a null info throws. Only these five settings
	    // are copied; the path and overwrite fields of a BatchConvertInformation source are not.
	    this.threshold = info.Threshold;
	    this.format = info.Format;
	    this.quality = info.Quality;
	    this.exifDuplicate = info.ExifDuplicate;
	    this.compression = info.Compression;
	}
    }
    
    /// <summary>
    /// ファイルの変換情報を保持するクラス。
    /// <para>画質や、入出力パス、厚上書きの確認などを保持します。</para>
    /// </summary>
    [DefaultProperty("Threshold")]
	public class BatchConvertInformation : ConvertInformation {

	//--------------------------------------
	// FIELD
	//--------------------------------------
		private string input;
		private string output;
		private bool overwrite;

	//--------------------------------------
	// ACCESSOR
	//--------------------------------------
	
		[DefaultValue("")]
		[Editor(typeof(MyFolderNameEditor),
		    typeof(System.Drawing.Design.UITypeEditor))]
		[GlobalizedProperty("PGP104", Description="PGD104", Category="PGC102", Table="iTrimmer")]
		public string InputPath {
			get { return this.input; }
			set { this.input = value; }
		}

		[GlobalizedProperty("PGP105", Description="PGD105", Category="PGC102", Table="iTrimmer")]
		[Editor(typeof(MyFolderNameEditor),
		    typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue("")]
		public string OutputPath {
			get { return this.output; }
			set { this.output = value; }
		}

		[DefaultValue(true)]
		[GlobalizedProperty("PGP106", Description="PGD106", Category="PGC101", Table="iTrimmer")]
		public bool OverwritePrompt {
			get { return this.overwrite; }
			set { this.overwrite = value; }
		}
		
	//--------------------------------------
	// CONSTRUCTOR
	//--------------------------------------
		/// <summary>
		/// 新しいインスタンスを初期化します
		/// <para>Initializes a new instance of this class.</para>
		/// </summary>
		public BatchConvertInformation() : base() {
			// The base constructor has already run ConvertInformation.Initialize. This call also
			// sets the path and overwrite fields, which only this class's Initialize sets.
			Initialize();
		}

		public BatchConvertInformation(ConvertInformation info) {
			Initialize();
			// Runs after Initialize, so the copied conversion settings replace the defaults, while
			// the paths stay empty and overwrite stays true.
			this.SetValues(info);
		}
	//--------------------------------------
	// METHOD
	//--------------------------------------
		/// <summary>
		/// 初期化します。
		/// </summary>
		public new void Initialize() {
			base.Initialize();
			input  = string.Empty;
			output = string.Empty;
			overwrite = true;
		}
    }
}

namespace Syretra.Tools.ImageTrimmer.Model {
    using System.Drawing;
    using Syretra.Tools.ImageTrimmer;
    
    /// <summary>
    ///  データ・クラスです。
    /// </summary>
    public class Constants {
	/// <summary>
	///  手動アセンブリのファイル名
	/// </summary>
	public const string FILENAME = "iTrimmer";

	/// <summary>
	///  アイコンのアセンブリのファイル名
	/// </summary>
	public const string IMAGE_FILENAME = "iTrimmer_icons";

	/// <summary>
	///  アプリケーション名
	/// </summary>
	public const string NAME = "ImageTrimmer";
        
	/// <summary>
	///  詳細名
	/// </summary>
	public const string DESCRIPTION = "Automatic Image Trimming Tool";

	/// <summary>
	///  バージョン
	/// </summary>
	public const string VERSION = "V1.11 ";

	/// <summary>
	///  内部用バージョン
	/// </summary>
	public const string INTERNAL_VERSION = "E1.11a";

	/// <summary>
	///  アセンブリのファイルのバージョン
	/// </summary>
	public const string ASSEMBLY_FILE_VERSION = "1.11.1.00";

	/// <summary>
	///  アセンブリのバージョン
	/// </summary>
	public const string ASSEMBLY_VERSION = "1.11.0.00";

	/// <summary>
	///  リリース日
	/// </summary>
	public const string DATE = "[20 May 2004]";

	/// <summary>
	///  年
	/// </summary>
	public const string YEAR = "2004";

	/// <summary>
	///  会社名
	/// </summary>
	public const string COMPANY_NAME = "Syretra";
        
	/// <summary>
	///  著作権
	///  </summary>
	public const string COPYRIGHT = "Copyright (C) 2004 by Syretra";
        
	/// <summary>
	/// Fixed text, not read from the message resources.
	/// </summary>
	public const string URL = "http://software.example/";

	public const int VALUE_INDENT = 16;
	
	/// <summary>
	///  エラーの文字列の色
	///  </summary>
	public static readonly Color ColorError = Color.Red;

	/// <summary>
	/// Fixed English words, not read from the iTrimmer message resources, so they read the same
	/// under every UI culture.
	/// </summary>
	public const string UNKNOWN = "Unknown";
	public const string NONE = "None";

	public const string CLIPBOARD = "Clipboard";
    }
}

namespace Syretra.Tools.ImageTrimmer.Model {
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// 画像の詳細情報を保持するクラスです。
    /// </summary>
    public partial class ImageInformation {

	/// <summary>
	/// 画像が無い状態に初期化します。
	/// </summary>
	public void Initialize() {
	    // BatchConvertDialog.SetDialogInformation reads Location NONE as "no input folder".
	    filename   = Constants.NONE;
	    date       = string.Empty;
	    location   = Constants.NONE;
	    size       = Size.Empty;
	    format     = Constants.NONE;
	    pixel      = PixelFormat.Undefined;
	    resolution = new MySize(0, 0);
	}
    }
}

using System.Drawing.Imaging;

namespace Syretra.Tools.ImageTrimmer.Model
{
	/// <summary>
	/// Kind of format  recognized at image format determination method.
	/// </summary>
	public enum ImageFormatType
	{
		/// <summary>
		/// Bmp.
		/// </summary>
		BMP,

		/// <summary>
		/// Jpeg
		/// </summary>
		JPEG,

		/// <summary>
		/// Png
		/// </summary>
		PNG,

		/// <summary>
		/// Tiff
		/// </summary>
		TIFF
	}

	/// <summary>
	/// Kind of compression when image output.
	/// </summary>
	public enum ImageCompression
	{
		/// <summary>
		/// Not compression.
		/// </summary>
		None,

		/// <summary>
		/// Lzw.
		/// </summary>
		LZW,

		/// <summary>
		/// Ccitt3.
		/// </summary>
		CCITT3,

		/// <summary>
		/// Ccitt4.
		/// </summary>
		CCITT4,

		/// <summary>
		/// Rle.
		/// </summary>
		RLE
	}
}

using System.Windows.Forms;

namespace Syretra.Tools.ImageTrimmer.Design
{
	/// <summary>
	/// Menu item holding a description.
	/// </summary>
	public class VerboseMenuItem : MenuItem
	{
		/// <summary>
		/// Description of this menu item.
		/// </summary>
		private string description;


		/// <summary>
		/// Description of this menu item.
		/// </summary>
		public string Description
		{
			get { return(this.description); }
			set { this.description = value; }
		}




		/// <summary>
		/// Initialize.
		/// </summary>
		public VerboseMenuItem()
		{
			Initialize();
		}

		/// <summary>
		/// Initialize with text.
		/// </summary>
		/// <param name="text">Caption of the menu item.</param>
		public VerboseMenuItem(string text) : base(text)
		{
			Initialize();
		}




		/// <summary>
		/// Both constructors set the description to empty, so it is not null unless it is assigned
		/// null later.
		/// </summary>
		private void Initialize()
		{
			this.description = string.Empty;
		}
	}
}

/*
 * Keeps which one of three alignment buttons is pressed: OnClick sets one flag and clears the
 * other two, and CurrPressedBtnType maps the flags back to a button type.
 */
namespace BriraTix.FormAndCtrls
{
	public class FontToolButtonStateInfo
	{
		private bool _alignLeft;
		private bool _alignCenter;
		private bool _alignRight;

		public bool AlignCenter
		{
			get
			{
				return this._alignCenter;
			}
		}

		public bool AlignRight
		{
			get
			{
				return this._alignRight;
			}
		}

		public bool AlignLeft
		{
			get
			{
				return this._alignLeft;
			}
		}

		public FontToolButtonStateInfo()
		{
		}

		/// <summary>
		/// Any type value other than Left, Right or Center matches no case and leaves the flags as
		/// they were.
		/// </summary>
		public void OnClick(AlignButtonType type)
		{
			switch (type)
			{
				case AlignButtonType.Left:
				{
					this._alignLeft = true;
					this._alignCenter = false;
					this._alignRight = false;
					break;
				}
				case AlignButtonType.Right:
				{
					this._alignRight = true;
					this._alignCenter = false;
					this._alignLeft = false;
					break;
				}
				case AlignButtonType.Center:
				{
					this._alignCenter = true;
					this._alignRight = false;
					this._alignLeft = false;
					break;
				}
			}
		}

		public AlignButtonType CurrPressedBtnType
		{
			// Before any OnClick all three flags are false, so this falls through to Center.
			get
			{
				if (this._alignLeft)
				{
					return AlignButtonType.Left;
				}
				if (this._alignRight)
				{
					return AlignButtonType.Right;
				}
				return AlignButtonType.Center;
			}
		}
	}
}

/*
 * Records which of four skin tab buttons is checked. OnClick checks one tab and clears the other
 * three, while the Tab1Checked to Tab4Checked setters write a single flag without clearing the
 * rest, so several flags, or none, can be true at once. CurrPressedBtnType resolves that by taking
 * the first checked tab in order from Tab1 to Tab4.
 */
namespace BriraTix.FormAndCtrls
{
	public class SkinTabButtonState
	{
		private bool _tab1Checked;
		private bool _tab2Checked;
		private bool _tab3Checked;
		private bool _tab4Checked;

		public SkinTabButtonState()
		{
		}

		/// <summary>
		/// A type value that matches none of the four cases changes nothing.
		/// </summary>
		public void OnClick(SkinTabButtonType type)
		{
			switch (type)
			{
				case SkinTabButtonType.Tab1:
				{
					this._tab1Checked = true;
					this._tab2Checked = false;
					this._tab3Checked = false;
					this._tab4Checked = false;
					break;
				}
				case SkinTabButtonType.Tab2:
				{
					this._tab2Checked = true;
					this._tab1Checked = false;
					this._tab3Checked = false;
					this._tab4Checked = false;
					break;
				}
				case SkinTabButtonType.Tab3:
				{
					this._tab3Checked = true;
					this._tab1Checked = false;
					this._tab2Checked = false;
					this._tab4Checked = false;
					break;
				}
				case SkinTabButtonType.Tab4:
				{
					this._tab4Checked = true;
					this._tab1Checked = false;
					this._tab2Checked = false;
					this._tab3Checked = false;
					break;
				}
			}
		}

		public SkinTabButtonType CurrPressedBtnType
		{
			// With no tab checked, as after construction, Tab1 is returned; with Tab2 and Tab4
			// both set, Tab2 wins because it is tested first.
			get
			{
				if (this._tab1Checked)
				{
					return SkinTabButtonType.Tab1;
				}
				if (this._tab2Checked)
				{
					return SkinTabButtonType.Tab2;
				}
				if (this._tab3Checked)
				{
					return SkinTabButtonType.Tab3;
				}
				return this._tab4Checked ? SkinTabButtonType.Tab4 : SkinTabButtonType.Tab1;
			}
		}

		public bool Tab1Checked
		{
			get
			{
				return this._tab1Checked;
			}
			// Writes only this flag; the other three keep their values, unlike OnClick.
			set
			{
				this._tab1Checked = value;
			}
		}

		public bool Tab2Checked
		{
			get
			{
				return this._tab2Checked;
			}
			set
			{
				this._tab2Checked = value;
			}
		}

		public bool Tab3Checked
		{
			get
			{
				return this._tab3Checked;
			}
			set
			{
				this._tab3Checked = value;
			}
		}

		public bool Tab4Checked
		{
			get
			{
				return this._tab4Checked;
			}
			set
			{
				this._tab4Checked = value;
			}
		}
	}
}

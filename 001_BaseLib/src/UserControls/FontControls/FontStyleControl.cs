using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Base_Lib.UserControls.FontControls
{
	/// <summary>
	/// アプリケーション全体で使われるフォントのスタイルを設定するのに使います。
	/// </summary>
	public class FontStyleControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button button_BoldStyle;
		private System.Windows.Forms.Button button_ItalicStyle;
		private System.Windows.Forms.Button button_UnderlineStyle;

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FontStyleControl()
		{
			InitializeComponent();

			// _isInitialized is still false here, so the layout runs even if the size matched.
			// With 30x30 the buttons go to x = 0, 30 and 60, and the control becomes 90x30.
			ButtonsSize = new Size(30, 30);
			RefreshButtons();

			_isInitialized = true;
		}

		/// <summary> 
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.button_BoldStyle = new System.Windows.Forms.Button();
			this.button_ItalicStyle = new System.Windows.Forms.Button();
			this.button_UnderlineStyle = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button_BoldStyle
			// 
			this.button_BoldStyle.BackColor = System.Drawing.Color.WhiteSmoke;
			this.button_BoldStyle.Font = new System.Drawing.Font("Times New Roman", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.button_BoldStyle.Location = new System.Drawing.Point(0, 0);
			this.button_BoldStyle.Name = "button_BoldStyle";
			this.button_BoldStyle.Size = new System.Drawing.Size(28, 30);
			this.button_BoldStyle.TabIndex = 0;
			this.button_BoldStyle.Text = "B";
			this.button_BoldStyle.UseVisualStyleBackColor = false;
			this.button_BoldStyle.Click += new System.EventHandler(this.button_StyleButton_Click);
			// 
			// button_ItalicStyle
			// 
			this.button_ItalicStyle.BackColor = System.Drawing.Color.WhiteSmoke;
			this.button_ItalicStyle.Font = new System.Drawing.Font("Times New Roman", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.button_ItalicStyle.Location = new System.Drawing.Point(28, 0);
			this.button_ItalicStyle.Name = "button_ItalicStyle";
			this.button_ItalicStyle.Size = new System.Drawing.Size(28, 30);
			this.button_ItalicStyle.TabIndex = 1;
			this.button_ItalicStyle.Text = "I";
			this.button_ItalicStyle.UseVisualStyleBackColor = false;
			this.button_ItalicStyle.Click += new System.EventHandler(this.button_StyleButton_Click);
			// 
			// button_UnderlineStyle
			// 
			this.button_UnderlineStyle.BackColor = System.Drawing.Color.WhiteSmoke;
			this.button_UnderlineStyle.Font = new System.Drawing.Font("Times New Roman", 10F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.button_UnderlineStyle.Location = new System.Drawing.Point(56, 0);
			this.button_UnderlineStyle.Name = "button_UnderlineStyle";
			this.button_UnderlineStyle.Size = new System.Drawing.Size(28, 30);
			this.button_UnderlineStyle.TabIndex = 2;
			this.button_UnderlineStyle.Text = "U";
			this.button_UnderlineStyle.UseVisualStyleBackColor = false;
			this.button_UnderlineStyle.Click += new System.EventHandler(this.button_StyleButton_Click);
			// 
			// FontStyleControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.button_UnderlineStyle);
			this.Controls.Add(this.button_ItalicStyle);
			this.Controls.Add(this.button_BoldStyle);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "FontStyleControl";
			this.Size = new System.Drawing.Size(84, 30);
			this.ResumeLayout(false);
		}
		#endregion

		#region 使われていないプロパティ
		public new Size Size
		{
			get{ return base.Size; }
			// Writes are discarded, so the control is resized only through ButtonsSize.
			set{}
		}
		#endregion

		#region 目に見えない本体のプロパティとフィールド
		protected FontStyle _fontStyle = FontStyle.Regular;
		protected Color _buttonBackColor_Selected = Color.SteelBlue;
		protected Color _buttonBackColor_Unselected = Color.WhiteSmoke;

		/// <summary>
		/// Set at the end of the constructor, so the first ButtonsSize call always lays out the
		/// buttons, and later calls do so only when the size changes.
		/// </summary>
		bool _isInitialized = false;
		#endregion

		#region「目に見える」プロパティ


		/// <summary>
		/// Tests each of the three flags on its own and paints its button with the current selected
		/// or unselected color.
		/// </summary>
		new protected void RefreshButtons()
		{
			if ((_fontStyle & FontStyle.Bold) == FontStyle.Bold)
			{
				button_BoldStyle.BackColor = ButtonBackColor_Selected;
			}
			else
			{
				button_BoldStyle.BackColor = ButtonBackColor_Unselected;
			}

			if ((_fontStyle & FontStyle.Italic) == FontStyle.Italic)
			{
				button_ItalicStyle.BackColor = ButtonBackColor_Selected;
			}
			else
			{
				button_ItalicStyle.BackColor = ButtonBackColor_Unselected;
			}
					
			if ((_fontStyle & FontStyle.Underline) == FontStyle.Underline)
			{
				button_UnderlineStyle.BackColor = ButtonBackColor_Selected;
			}
			else
			{
				button_UnderlineStyle.BackColor = ButtonBackColor_Unselected;
			}
		}

		public float FontSize
		{
			get
			{
				return button_BoldStyle.Font.Size;
			}
			set
			{
				// Values that do not change the size, or are not strictly between 8 and 28, are
				// ignored without notice. Each button gets a new Font that keeps its name, style,
				// unit and character set.
				if (value != button_BoldStyle.Font.Size && value > 8 && value < 28)
				{
					for (int i = 0; i < 3; i++)
					{
						Button curButton;
						if (i == 0) curButton = button_BoldStyle;
						else if (i == 1) curButton = button_ItalicStyle;
						else curButton = button_UnderlineStyle;
						
						Font curFont = curButton.Font;
						Font newFont = new Font(curFont.Name, value, curFont.Style, curFont.Unit, curFont.GdiCharSet, curFont.GdiVerticalFont);
						
						curButton.Font = newFont;
					}
				}
			}
		}

		public Size ButtonsSize
		{
			get
			{
				return button_BoldStyle.Size;
			}
			set
			{
				if (this.DesignMode) return;
				// Unless in design mode.
				if (!_isInitialized  ||  button_BoldStyle.Size != value)
				{
					SuspendLayout();
					button_BoldStyle.Size = value;
					button_ItalicStyle.Size = value;
					button_UnderlineStyle.Size = value;

					int left = 0;
					int top = 0;
					// With left, top and horsep at zero, the buttons touch each other and fill the
					// control exactly.
					int horsep = 0;
					button_BoldStyle.Location = new Point(left, top);
					button_ItalicStyle.Location = new Point(button_BoldStyle.Right + horsep, top);
					button_UnderlineStyle.Location = new Point(button_ItalicStyle.Right + horsep, top);

					base.Size = new Size(button_UnderlineStyle.Right + left, button_UnderlineStyle.Bottom + top);
					ResumeLayout();
				}
			}
		}

		/// <summary>
		/// この値を読み取ると、現在選択されているフォントスタイルが返ってきます。
		/// この値を設定すると、自動的にボタンが選択状態になります。
		/// </summary>
		public FontStyle FontStyle
		{
			get{ return _fontStyle; }
			set
			{
				// Keeps only bold, italic and underline, so Bold | Strikeout is stored as Bold.
				// Buttons are repainted only when the stored value changes, and no event is
				// raised.
				FontStyle newFontStyle = FontStyle.Regular;
				if ((value & FontStyle.Bold) == FontStyle.Bold)
				{
					newFontStyle |= FontStyle.Bold;
				}
				if ((value & FontStyle.Italic) == FontStyle.Italic)
				{
					newFontStyle |= FontStyle.Italic;
				}
				if ((value & FontStyle.Underline) == FontStyle.Underline)
				{
					newFontStyle |= FontStyle.Underline;
				}

				if (newFontStyle != _fontStyle)
				{
					_fontStyle = newFontStyle;
					RefreshButtons();
				}
			}
		}


		public Color ButtonBackColor_Selected
		{
			get{ return _buttonBackColor_Selected; }
			set
			{
				// Buttons are repainted only when the color actually changes.
				if (_buttonBackColor_Selected != value)
				{
					_buttonBackColor_Selected = value;
					RefreshButtons();
				}
			}
		}

		
		public Color ButtonBackColor_Unselected
		{
			get{ return _buttonBackColor_Unselected; }
			set
			{
				if (_buttonBackColor_Unselected != value)
				{
					_buttonBackColor_Unselected = value;
					RefreshButtons();
				}
			}
		}

		#endregion 

		#region イベント
		public delegate void FontStyleModifiedDelegate(object sender, EventArgs e);
		/// <summary>
		/// Raised only from button clicks, after the new style is stored and the buttons are
		/// repainted.
		/// </summary>
		public event FontStyleModifiedDelegate FontStyleModified = null;
		#endregion

		/// <summary>
		/// Example with Bold | Underline set and Italic clicked: active = Italic, inactive = (Bold
		/// | Underline) &amp; (Bold | Underline) = Bold | Underline, so the new style is Bold |
		/// Italic | Underline. A click from any other sender returns without a change or an event.
		/// </summary>
		private void button_StyleButton_Click(object sender, System.EventArgs e)
		{	
			FontStyle newActiveFontStyle;
			FontStyle newInactiveFontStyle;
			if (sender == button_BoldStyle)
			{
				if ((FontStyle & FontStyle.Bold) == FontStyle.Bold)
				{
					newActiveFontStyle = FontStyle.Regular;
				}
				else
				{
					newActiveFontStyle = FontStyle.Bold;
				}
				newInactiveFontStyle = FontStyle & (FontStyle.Italic | FontStyle.Underline);
			}
			else if(sender == button_ItalicStyle)
			{
				if ((FontStyle & FontStyle.Italic) == FontStyle.Italic)
				{
					newActiveFontStyle = FontStyle.Regular;
				}
				else
				{
					newActiveFontStyle = FontStyle.Italic;
				}
				newInactiveFontStyle = FontStyle & (FontStyle.Bold | FontStyle.Underline);
			}
			else if(sender == button_UnderlineStyle)
			{
				if ((FontStyle & FontStyle.Underline) == FontStyle.Underline)
				{
					newActiveFontStyle = FontStyle.Regular;
				}
				else
				{
					newActiveFontStyle = FontStyle.Underline;
				}
				newInactiveFontStyle = FontStyle & (FontStyle.Bold | FontStyle.Italic);
			} else return;

			FontStyle = (newActiveFontStyle | newInactiveFontStyle);
			if (FontStyleModified != null)
			{
				FontStyleModified(this, new EventArgs());
			}		
		}
	}
}

/*
 * Builds and shows a modal message box whose size comes from its content. The constructor stores
 * the text, caption, button set and icon, then InitControlsAtRuntime measures the text and places
 * an optional system icon. It then either keeps the text for painting or moves it into a scrolling
 * read-only text box, lays out a centred row of equal-sized buttons and fixes the form size.
 * OnPaint later draws the icon and, when no text box exists, the text into the rectangle computed
 * during layout. The static Show overloads run the form modally and return either the clicked
 * standard DialogResult or a CustomDialogResultInfo with the clicked button's index and caption.
 */
namespace Base_Lib.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Base_Lib.Drawing;

    /// <summary>
    /// Summary description for CustomMessageBox.
    /// </summary>
    public class CustomMessageBox : FormBase
    {
        #region private members

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Width in pixels that MeasureString wraps the text to; it is also the width of the
        /// scrolling text box used for long text.
        /// </summary>
        protected int _textMaxWidth = 600;
        /// <summary>
        /// Measured text taller than this switches from painted text to a scrolling text box of
        /// this height.
        /// </summary>
        protected int _textMaxHeight = 500;
        protected Icon _icon = null;
        /// <summary>
        /// Top-left corner where OnPaint draws the icon, set during layout.
        /// </summary>
        protected int _icon_X, _icon_Y;
        /// <summary>
        /// Text rectangle shared by layout and OnPaint: layout sets its position and measured size,
        /// and OnPaint draws the text into it when there is no text box.
        /// </summary>
        protected RectangleF _textBounds = new RectangleF();
        protected Font _textFont;
		/// <summary>
		/// Created only when the text is too tall to paint; while it is non-null, OnPaint does not
		/// draw the text.
		/// </summary>
		protected NorvovikMultiLineTextBox _textBox;
        protected string _text;
        protected string _caption;
        protected MessageBoxButtons _buttons;
        /// <summary>
        /// When non-null, replaces the standard button set with one button per caption, and the
        /// clicked result goes to _customDialogResultInfo instead of DialogResult.
        /// </summary>
        protected IList<string> _customButtonCaptions;
        protected MessageBoxIcon _iconType;
        /// <summary>
        /// Result for the custom-caption path; it stays at index -1 with the caption of
        /// DialogResult.None if the form closes without a button click.
        /// </summary>
        protected CustomDialogResultInfo _customDialogResultInfo = new CustomDialogResultInfo(-1, DialogResult.None.ToString());
        #endregion
        #region public properties

        public CustomDialogResultInfo CustomDialogResultInfo
        {
            get { return _customDialogResultInfo; }
        }
        #endregion
        #region protected constructors

        protected CustomMessageBox(string text, string caption, MessageBoxButtons buttons, IList<string> customButtonCaptions, MessageBoxIcon icon)
            : this(text, caption, buttons, customButtonCaptions, icon, null)
        {
        }

        /// <summary>
        /// The arguments are stored before InitControlsAtRuntime because it reads all of them to
        /// build and size the layout.
        /// </summary>
        protected CustomMessageBox(string text, string caption, MessageBoxButtons buttons, IList<string> customButtonCaptions, MessageBoxIcon icon, NorvovikPoint predefinedLocation)
        {
            // Required for Windows Form Designer support
            this.InitializeComponent();

            this.DialogResult = System.Windows.Forms.DialogResult.None;
            this._text = text;
            this._caption = caption;
            this._buttons = buttons;
            this._customButtonCaptions = customButtonCaptions;
            this._iconType = icon;
            this._textFont = ObjectPools.Fonts.GetFont(10F, System.Drawing.FontStyle.Regular);
            this._predefinedLocation = predefinedLocation;

            this.InitControlsAtRuntime();
        }
        #endregion
        #region overriden methods

        protected override bool ShouldHideOpeningForm
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Drawing happens after the base paint, so the icon and text land on top of whatever the
        /// base class painted.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this._icon != null)
                e.Graphics.DrawIcon(this._icon, this._icon_X, this._icon_Y);

            // When the text box holds the text, painting it here as well would draw it a second
            // time behind the control.
            if (this._textBox == null)
            {
                e.Graphics.DrawString(this._text, this._textFont, Brushes.Black, this._textBounds);
            }
        }
        #endregion
        #region protected methods

        /// <summary>
        /// Computes the whole layout in one pass: title, icon position, text size, text box
        /// fallback, button sizes, client size and button positions, and finally locks the form
        /// size. x2 and y2 track the right and bottom edges of the content above the buttons.
        /// </summary>
        protected void InitControlsAtRuntime()
        {
            this.SuspendLayout();

            #region for icon
            Icon icon = null;
            int x2 = 0, y2 = 0, pad = 10;
            #endregion
            System.Drawing.Graphics g = null;

            // A null or empty caption leaves the form's existing title.
            if (!string.IsNullOrEmpty(this._caption))
            {
                this.Text = this._caption;
            }

            // Text starts at the padding offset; an icon, if chosen below, pushes it to the right.
            this._textBounds.Location = new Point(pad, pad);

            // The first matching branch picks the icon: Asterisk, Hand, Exclamation and Question
            // each give a system icon, while None leaves the icon null and reserves no space for
            // it.
            if (this._iconType == MessageBoxIcon.Asterisk)
            {
                icon = SystemIcons.Asterisk;
            }
            else if (this._iconType == MessageBoxIcon.Hand)
            {
                icon = SystemIcons.Error;
            }
            else if (this._iconType == MessageBoxIcon.Exclamation)
            {
                icon = SystemIcons.Exclamation;
            }
            else if (this._iconType == MessageBoxIcon.Hand)
            {
                icon = SystemIcons.Hand;
            }
            else if (this._iconType == MessageBoxIcon.Asterisk)
            {
                icon = SystemIcons.Information;
            }
            else if (this._iconType == MessageBoxIcon.Question)
            {
                icon = SystemIcons.Question;
            }
            else if (this._iconType == MessageBoxIcon.Hand)
            {
                icon = SystemIcons.Shield;
            }
            else if (this._iconType == MessageBoxIcon.Exclamation)
            {
                icon = SystemIcons.Warning;
            }

            // Example with pad 10 and an icon 32 by 32: the icon sits at (10, 10), the text starts
            // at X = 10 + 32 + 10 = 52, and y2 = 52 reserves the icon height plus padding above
            // and below.
            if (icon != null)
            {
                this._icon_X = (int)this._textBounds.Location.X;
                this._icon_Y = (int)(this._textBounds.Location.Y + 0.5);
                this._textBounds.X = this._icon_X + icon.Width + this._icon_X;
                y2 = this._icon_Y + icon.Height + this._icon_Y;
            }
            // Measuring with the form's own Graphics gives the same wrapping that OnPaint produces
            // with the same font and width limit.
            g = CreateGraphics();
            SizeF size = g.MeasureString(this._text, this._textFont, this._textMaxWidth);
            this._textBounds.Width = size.Width;
            this._textBounds.Height = size.Height;
			
			// Text taller than the limit is shown in a read-only, vertically scrolling box at the
			// text's position, coloured like the form. _textBounds then takes the box bounds, so
			// the sizing below uses 600 by 500 rather than the full text height.
			if (this._textBounds.Height > this._textMaxHeight)
			{
				this._textBox = new NorvovikMultiLineTextBox();
				
				this._textBox.Location = new Point((int)this._textBounds.X, (int)this._textBounds.Y);
				this._textBox.Size = new Size(this._textMaxWidth, this._textMaxHeight);
				this._textBox.ReadOnly = true;
				this._textBox.BackColor = this.BackColor;
				this._textBox.ScrollBars = ScrollBars.Vertical;
				this._textBox.WordWrap = true;
				this._textBox.Text = ( this._text);
				
				this.Controls.Add(this._textBox);
				_textBounds = (RectangleF)this._textBox.Bounds;
			}

            // Right edge of the content plus one; the bottom edge becomes the lower of the icon
            // bottom and the text bottom, plus one.
            x2 = (int)(this._textBounds.Right + 1);
            if (y2 < (int)this._textBounds.Bottom)
            {
                y2 = (int)(this._textBounds.Bottom);
            }
            y2 += 1;

            this._icon = icon;

            int xPadding = 5;
            int buttonsHeightRegion = 0, buttonWidth = 0, buttonHeight = 0;
            int buttonX = 0, buttonY = 0;
            List<NorvovikButton> buttonsSelected = new List<NorvovikButton>();
            // Buttons are created in the first pass and reused by index in the second, so this
            // array links the two passes.
            DialogResultButton[] buttons = null;

            object[] buttonsDialogResults = null;

            // Without custom captions, the MessageBoxButtons value picks the standard results in
            // left-to-right order. With captions, each entry becomes a CustomDialogResultInfo
            // holding its position and caption, so the reported index matches the caption list.
            if (this._customButtonCaptions == null)
            {
                if (this._buttons == MessageBoxButtons.AbortRetryIgnore)
                    buttonsDialogResults = new object[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                else if (this._buttons == MessageBoxButtons.OK)
                    buttonsDialogResults = new object[] { DialogResult.OK };
                else if (this._buttons == MessageBoxButtons.OKCancel)
                    buttonsDialogResults = new object[] { DialogResult.OK, DialogResult.Cancel };
                else if (this._buttons == MessageBoxButtons.RetryCancel)
                    buttonsDialogResults = new object[] { DialogResult.Retry, DialogResult.Cancel };
                else if (this._buttons == MessageBoxButtons.YesNo)
                    buttonsDialogResults = new object[] { DialogResult.Yes, DialogResult.No };
                else if (this._buttons == MessageBoxButtons.YesNoCancel)
                    buttonsDialogResults = new object[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
            }
            else
            {
                buttonsDialogResults = new object[this._customButtonCaptions.Count];
                for (int i = 0; i < buttonsDialogResults.Length; i++)
                {
                    buttonsDialogResults[i] = new CustomDialogResultInfo(i, this._customButtonCaptions[i]);
                }
            }

            buttons = new DialogResultButton[buttonsDialogResults.Length];

            int x = 0, y = 0;

            // Two passes over the same buttons: pass 1 creates and measures them and then sizes
            // the form, and pass 0 positions them, wires their clicks and adds them. Positions
            // depend on the final client size, and that depends on every button's size, hence the
            // split.
            for (int loop = 1; loop >= 0; loop--)
            {
                for (int i = 0; i < buttonsDialogResults.Length; i++)
                {
                    if (loop == 1)
                    {
                        DialogResultButton button = null;
                        if (this._customButtonCaptions == null)
                        {
                            DialogResult result = (DialogResult)buttonsDialogResults[i];
                            button = new DialogResultButton(result);
                        }
                        else
                        {
                            button = new DialogResultButton((CustomDialogResultInfo)buttonsDialogResults[i]);
                        }
                        button.Anchor = AnchorStyles.Bottom;
                        buttons[i] = button;
                        if (g == null)
                        {
                            g = button.CreateGraphics();
                        }
                        // Every button gets the width of the widest caption plus 30, so all
                        // buttons share one width; the height comes from the first caption only,
                        // with a minimum of 25.
                        size = g.MeasureString(button.Text, button.Font);
                        //biggest button
                        if (buttonWidth < (size.Width + 30))
                        {
                            buttonWidth = (int)(size.Width + 30);
                        }

                        if (buttonHeight == 0)
                        {
                            buttonHeight = Math.Max(25, (int)(size.Height + 4));
                        }
                    }
                    else
                    {
                        DialogResultButton button = buttons[i];
                        button.SuspendLayout();
                        button.Click += new EventHandler(this.button_Click);
                        if (i == 0)
                        {
                            // The first button starts at the centred x, and each later one sits
                            // xPadding right of the previous button, whose position is already set
                            // because buttons are placed in order.
                            button.Location = new System.Drawing.Point(x, y);
                        }
                        else
                        {
                            button.Location = new System.Drawing.Point(buttons[i - 1].Right + xPadding, y);
                        }
                        button.Size = new Size(buttonWidth, buttonHeight);
                        this.Controls.Add(button);
                        button.ResumeLayout();
                    }
                }
                if (loop == 1)
                {
                    // Example with three buttons 80 wide and 25 high: the region height is 25 + 20
                    // = 45, the total button width is 2 * 85 + 80 = 250, and the form width is the
                    // larger of 300 and the content width plus padding.
                    buttonsHeightRegion = buttonHeight + (pad << 1);
                    int totalButtonsWidth = ((buttons.Length - 1) * (buttonWidth + xPadding)) + buttonWidth;
                    int totalWidth = Math.Max(totalButtonsWidth + 50, x2 + pad);
                    int totalHeight = y2 + buttonsHeightRegion;
                    // The client size is set to both computed totals only when it falls short in
                    // either direction; otherwise the designer size stays.
                    if (this.ClientRectangle.Width < totalWidth || this.ClientRectangle.Height < totalHeight)
                    {
                        ClientSize = new Size(totalWidth, totalHeight);
                    }
                    // Centres the row horizontally: with a client width of 300 and a row of 250, x
                    // = 25. y centres the row inside the bottom region, which with the example
                    // numbers is height - 45 + 10.
                    x = ((this.ClientRectangle.Width - totalButtonsWidth) >> 1);
                    y = (
                        this.ClientRectangle.Height -
                        buttonsHeightRegion + ((buttonsHeightRegion - buttonHeight) >> 1)
                        );
                }
            }
            // Doubles the height of the rectangle OnPaint draws the text into; the layout above
            // has already used the measured height.
            this._textBounds.Height *= 2;
            // 
            // CustomMessageBox
            // 
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // Setting both the minimum and maximum to the current size stops the user from
            // resizing the dialog.
            this.MaximumSize = this.Size;
            this.MinimumSize = this.Size;
            this.ResumeLayout();
        }

        private void CustomMessageBox_Load(object sender, System.EventArgs e)
        {
            this.BringToFront();
        }
        #endregion
        #region public statics

        /// <summary>
        /// Runs the form modally and returns the DialogResult set by the clicked button; WinForms
        /// reports Cancel for a modal form closed another way.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, NorvovikPoint predefinedLocation)
        {
            CustomMessageBox msgBox = new CustomMessageBox(text, caption, buttons, null, icon, predefinedLocation);
            msgBox.ShowDialog();
            return msgBox.DialogResult;
        }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return CustomMessageBox.Show(text, caption, buttons, icon, null);
        }

        /// <summary>
        /// These shorter overloads fill the missing arguments with no icon, a single OK button and
        /// no preset location.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return CustomMessageBox.Show(text, caption, buttons, MessageBoxIcon.None, null);
        }

        public static DialogResult Show(string text, string caption)
        {
            return CustomMessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, null);
        }

        public static DialogResult Show(string text, string caption, NorvovikPoint predefinedLocation)
        {
            return CustomMessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, predefinedLocation);
        }

        /// <summary>
        /// Null or empty captions become a single OK caption, so at least one button always exists.
        /// MessageBoxButtons.OK is passed but not used for layout, because the captions are
        /// non-null. Returns the clicked button's index and caption, or index -1 if no button was
        /// clicked.
        /// </summary>
        public static CustomDialogResultInfo Show(string text, string caption, IList<string> customButtonCaptions, MessageBoxIcon icon, NorvovikPoint predefinedLocation)
        {
            if ((customButtonCaptions == null) || (customButtonCaptions.Count == 0))
            {
                customButtonCaptions = new string[] { DialogResult.OK.ToString() };
            }
            CustomMessageBox msgBox = new CustomMessageBox(text, caption, MessageBoxButtons.OK, customButtonCaptions, icon, predefinedLocation);            
            msgBox.ShowDialog();
            return msgBox.CustomDialogResultInfo;
        }

        public static CustomDialogResultInfo Show(string text, string caption, IList<string> customButtonCaptions, MessageBoxIcon icon)
        {
            return CustomMessageBox.Show(text, caption, customButtonCaptions, icon, null);
        }

        public static CustomDialogResultInfo Show(string text, string caption, IList<string> customButtonCaptions)
        {
            return CustomMessageBox.Show(text, caption, customButtonCaptions, MessageBoxIcon.None, null);
        }
        #endregion
        #region private methods

        /// <summary>
        /// In standard mode, setting DialogResult ends the modal loop. In custom mode, the button's
        /// info is stored so the static Show can read it after ShowDialog returns.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            DialogResultButton button = (sender as DialogResultButton);
            if (button == null)
                return;
            if (this._customButtonCaptions == null)
                this.DialogResult = button.ButtonsDialogResult;
            else
                this._customDialogResultInfo = button.CustomDialogResultInfo;
            this.Close();
        }
        #endregion
        #region windows overriding methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion
        #region Windows Form Designer generated code

        /// <summary>
        /// Designer setup gives a small starting client size of 148 by 36, which
        /// InitControlsAtRuntime grows to fit the content, and hooks the Load handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CustomMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(148, 36);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(150, 50);
            this.Name = "CustomMessageBox";
            this.Load += new System.EventHandler(this.CustomMessageBox_Load);
            this.ResumeLayout(false);
        }
        #endregion
        
        /// <summary>
        /// Button tied to one result; setting either result property also sets the button's text,
        /// so the caption shown always matches the stored result.
        /// </summary>
        private class DialogResultButton : NorvovikButton
        {
            protected CustomDialogResultInfo _customDialogResultInfo;
            /// <summary>
            /// Stays None on custom-caption buttons, which is why button_Click reads
            /// CustomDialogResultInfo in custom mode.
            /// </summary>
            protected DialogResult _buttonsDialogResult = DialogResult.None;

            public DialogResultButton(CustomDialogResultInfo customDialogResultInfo)
            {
                this.CustomDialogResultInfo = customDialogResultInfo;
            }

            public DialogResultButton(DialogResult buttonsDialogResult)
            {
                this.ButtonsDialogResult = buttonsDialogResult;
            }

            public DialogResult ButtonsDialogResult 
            {
                get { return _buttonsDialogResult; }
                protected set
                {
                    _buttonsDialogResult = value;
                    this.Text = HelperFunctions.EnumToString(_buttonsDialogResult);
                }
            }

            public CustomDialogResultInfo CustomDialogResultInfo
            {
                get { return _customDialogResultInfo; }
                protected set
                {
                    _customDialogResultInfo = value;
                    this.Text = _customDialogResultInfo.SelectedButtonCaption;
                }
            }
        }
    }
}

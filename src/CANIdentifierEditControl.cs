using torneTec.PlatformManagement.Automation.Internal;
using torneTec.Visualization.PropertyGrid;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// A powerful PropertyGrid editor for CAN identifier.
    /// </summary>
    /// <seealso cref="torneTec.Visualization.PropertyGrid.GridCellEditingControlBase" />
    internal class CANIdentifierEditControl : GridCellEditingControlBase
    {
        #region private fields
        IPropertyGridContainer gridContainer;


        private TextBox valueBox = new TextBox();

        private CheckBoxState extendedState = CheckBoxState.UncheckedNormal;
        private Rectangle checkBoxRectangle = Rectangle.Empty;

        private bool invalidCharEntered;
        private bool extended;

        private bool mouseDown;
        #endregion

        #region ctr
        /// <summary>
        /// Initializes a new instance of the <see cref="CANIdentifierEditControl"/> class.
        /// </summary>
        public CANIdentifierEditControl()
        {
            Controls.Add(this.valueBox);
            this.valueBox.BorderStyle = BorderStyle.None;
            this.valueBox.CharacterCasing = CharacterCasing.Upper;
            // Eight hex digits cover a 32-bit identifier. Upper casing keeps typed letters in the
            // same form that FocusEditControl writes with {0:X}.
            this.valueBox.MaxLength = 8;

            this.valueBox.KeyDown += new KeyEventHandler(this.ValueBox_KeyDown);
            this.valueBox.KeyPress += new KeyPressEventHandler(this.ValueBox_KeyPress);
        }
        #endregion

        /// <summary>
        /// Should be call to set focus to the control.
        /// </summary>
        public override void FocusEditControl()
        {
            if (this.PropertyHolder != null)
            {
                IPmCANIdentifierInternal canIdentifier = this.PropertyHolder.Value as IPmCANIdentifierInternal;
                // {0:X} gives uppercase hex with no prefix, which is the only form the key filter
                // and WriteValue accept. For example, 2047 shows as 7FF.
                this.valueBox.Text = string.Format("{0:X}", canIdentifier.Value);
                this.extended = canIdentifier.Extended;

                // (-1,-1) is outside the checkbox rectangle, so the glyph shows the plain checked
                // or unchecked state, never hot or pressed.
                this.InitCheckedState(new Point(-1, -1));
            }

            this.valueBox.Focus();
            this.valueBox.SelectAll();
        }

        /// <summary>
        /// The property grid container.
        /// </summary>
        public override IPropertyGridContainer PropertyGridContainer
        {
            set
            {
                this.gridContainer = value;
            }
            get
            {
                return this.gridContainer;
            }

        }

        /// <summary>
        /// Should be call to reset the cell.
        /// </summary>
        public override void ResetValue()
        {
        }

        /// <summary>
        /// Should be call to write the cell's value.
        /// </summary>
        public override void WriteValue()
        {
            IPmCANIdentifierInternal canIdentifier = this.PropertyHolder.Value as IPmCANIdentifierInternal;
            if(canIdentifier != null)
            {
                // Extended is written even when the text is empty. An empty text leaves the
                // identifier value unchanged.
                canIdentifier.Extended = this.extended;
                if (!string.IsNullOrEmpty(this.valueBox.Text))
                {
                    // Parses as hex into an int. "7FF" gives 2047, and eight digits with the top
                    // bit set give a negative number, such as "80000000" giving int.MinValue.
                    canIdentifier.Value = int.Parse(this.valueBox.Text, NumberStyles.AllowHexSpecifier);
                }

                // The same identifier instance is written to every selected object.
                for(int index = 0; index < this.PropertyHolder.ObjectCount; ++index)
                    this.PropertyHolder.SetSingleValue(index, canIdentifier);
            }
        }

        #region private methods
        /// <summary>
        /// Handle the KeyDown event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Covers keys that reach this control instead of the text box. (char)KeyValue maps
            // Keys.D0 to '0' and Keys.A to 'A', so appended text stays uppercase hex. Appending
            // stops at the text box's MaxLength, which programmatic text does not enforce.
            if ((e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9 || e.KeyCode >= Keys.A && e.KeyCode <= Keys.F) && this.valueBox.Text.Length < this.valueBox.MaxLength)
            {
                e.Handled = true;
                this.valueBox.Text = this.valueBox.Text + (char)e.KeyValue;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Handle the Mouse down event
        /// </summary>
        /// <param name="e">The Mouse event data</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.mouseDown = true;

            InitCheckedState(e.Location);
        }

        /// <summary>
        /// Handle the Mouse enter event
        /// </summary>
        /// <param name="e">The event data</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            InitCheckedState(new Point(-1, -1));
        }

        /// <summary>
        /// Handle the Mouse leave event
        /// </summary>
        /// <param name="e">The event data</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            InitCheckedState(new Point(-1, -1));
        }

        /// <summary>
        /// Handle the Mouse move event
        /// </summary>
        /// <param name="e">The Mouse event data</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            InitCheckedState(e.Location);
        }

        /// <summary>
        /// Handle the Mouse up event
        /// </summary>
        /// <param name="e">The Mouse event data</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.mouseDown = false;
            // Toggling happens on release inside the right half, which lets the pressed state show
            // while the button is held.
            if (checkBoxRectangle.Contains(e.Location) && PropertyHolder.Value is IPmCANIdentifierInternal)
            {
                this.extended = !this.extended;
            }
            InitCheckedState(e.Location);
        }

        /// <summary>
        /// Handle the paint event
        /// </summary>
        /// <param name="e">The event data</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Point dividerTop = new Point(this.Width / 2, 0);

            SizeF glyphSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, this.extendedState);
            // Centres the glyph vertically, 4 px right of the divider drawn in OnPaintBackground.
            Point position = new Point(dividerTop.X + 4, (int)((this.Height - glyphSize.Height) / 2f));

            CheckBoxRenderer.DrawCheckBox(e.Graphics,
                position,
                extendedState);

            // The label sits 6 px right of the glyph, so gridContainer must be set before the
            // first paint.
            PointF output = new PointF(dividerTop.X + glyphSize.Width + 6, (this.Height - TextRenderer.MeasureText("Extended", this.gridContainer.Font).Height) / 2);
            e.Graphics.DrawString("Extended", 
                this.gridContainer.Font,
                SystemBrushes.WindowText,
                output);
        }

        /// <summary>
        /// Handle the paint background event
        /// </summary>
        /// <param name="pevent">The paint event data</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);

            // The divider at Width / 2 must match the split used in OnSizeChanged and OnPaint.
            Point dividerTop = new Point(this.Width / 2, 0);
            Point dividerBottom = new Point(dividerTop.X, this.Height);

            pevent.Graphics.DrawLine(
                SystemPens.InactiveBorder,
                dividerTop,
                dividerBottom);
        }


        /// <summary>
        /// Handle the size changed event
        /// </summary>
        /// <param name="e">The event data</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The text box fills the left half with a small inset, and the right half is the
            // checkbox hit area.
            this.valueBox.Bounds = new Rectangle(3, 1, (this.Width / 2) - 3, this.Height - 4);
            this.checkBoxRectangle = new Rectangle(Width / 2, 0, Width / 2, Height);
        }

        /// <summary>
        /// Called when [key down].
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        private void ValueBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Reset on every key, so KeyPress suppresses only the character produced by this key.
            invalidCharEntered = false;

            // Shift with a digit key types punctuation, such as Shift+1 giving '!'.
            if (e.Alt || e.Shift && e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9)
            {
                invalidCharEntered = true;
                return;
            }
            else if (Keys.Escape == e.KeyCode)
            {
                // Escape closes the editor without committing, and Enter closes it and commits.
                PropertyHolder.CloseEditor(false);
                return;
            }
            else if (Keys.Enter == e.KeyCode)
            {
                PropertyHolder.CloseEditor(true);
                return;
            }

            // Accepted keys are 0-9, A-F, numpad digits and Backspace. Other keys only block their
            // character, and keys that raise no KeyPress, such as arrows, keep working.
            if (e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9)
            {
                if (e.KeyCode < Keys.A || e.KeyCode > Keys.F)
                {
                    if (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9)
                    {
                        if (e.KeyCode != Keys.Back)
                        {
                            invalidCharEntered = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when [key press].
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        private void ValueBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPress follows KeyDown for the same key, and setting Handled keeps the character
            // out of the text box.
            if (this.invalidCharEntered)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Inits the state of the checked.
        /// </summary>
        /// <param name="p">The p.</param>
        private void InitCheckedState(Point p)
        {
            // Combines the checked value with hover and press to choose one of six glyph states.
            CheckBoxState checkState = extended ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
            if (mouseDown && checkBoxRectangle.Contains(p))
                checkState = extended ? CheckBoxState.CheckedPressed : CheckBoxState.UncheckedPressed;
            else if (checkBoxRectangle.Contains(p))
                checkState = extended ? CheckBoxState.CheckedHot : CheckBoxState.UncheckedHot;
             
            // Repaints only when the state changes, not on every mouse move.
            if (extendedState != checkState)
            {
                this.extendedState = checkState;
                this.Invalidate();
            }
        }

        #endregion
    }
}

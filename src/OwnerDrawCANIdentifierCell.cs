/*
 * Paints a grid cell that shows a CAN identifier as a hex number on its left half and an
 * "Extended" check box on its right half, and keeps it in step with the identifier held by the
 * cell's property holder. The value and flag are cached in fields and refreshed by
 * OnPropertyHolderChange and the PropertyValueChanged handler, or on the next Draw when dirty is
 * set. Mouse and Space toggle Extended on the identifier itself, while clicks on the value half or
 * hex keys open the holder's editor. InitCheckedState turns the cached flag and pointer position
 * into a check box look, and repaints only when that look changes. OnSizeChanged must run before
 * hit tests can succeed, because checkBoxRectangle starts empty and an empty rectangle contains no
 * point.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using torneTec.PlatformManagement.Automation.Internal;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects
{
    internal class OwnerDrawCANIdentifierCell : GridCellContentBase, IDisposable
    {
        public override void Draw(PaintEventArgs e)
        {
            // dirty is set when a change arrives with no parent control or cell to repaint, or
            // after the editor is opened from a click, so the cache is reloaded here on the next
            // paint.
            if (dirty)
            {
                IPmCANIdentifierInternal pmCANIdentifierInternal = this.PropertyHolder.Value as IPmCANIdentifierInternal;
                if (pmCANIdentifierInternal != null)
                {
                    this.value = pmCANIdentifierInternal.Value;
                    this.extended = pmCANIdentifierInternal.Extended;
                }
                // (-1, -1) stands for "no pointer": when it misses the check box rectangle, the
                // hot and pressed looks fall back to the normal look.
                this.InitCheckedState(new Point(-1, -1));
                dirty = false;
            }

            Brush foreColorBrush = SystemBrushes.WindowText;
            // The disabled look is written directly and bypasses InitCheckedState, so no repaint
            // is requested here; a later InitCheckedState call sees the difference and repaints.
            if (this.PropertyHolder.IsReadOnly || this.PropertyHolder.IsReadOnlyByDependencies || this.PropertyHolder.IsReadOnlyByParent)
            {
                foreColorBrush = SystemBrushes.GrayText;
                this.extendedState = extended ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled;
            }

            //Value
            string strValue = string.Format("0x{0:X2}", this.value);
            // X2 pads to at least two hex digits, so 5 shows as "0x05" and 0x1FF as "0x1FF". The
            // text is centred vertically with integer division: for a bounds height of 20 and a
            // text height of 14, it starts 3 pixels down.
            PointF valuePoint = new PointF(this.Cell.Bounds.X + 2, this.Cell.Bounds.Y + (this.Cell.Bounds.Height - TextRenderer.MeasureText(strValue, this.Cell.Font).Height) / 2);
            e.Graphics.DrawString(strValue, this.Cell.Font, foreColorBrush, valuePoint);

            // The divider sits at the same half width that OnSizeChanged uses to split the value
            // and check box rectangles.
            Point start = new Point(this.Cell.Bounds.X + this.Cell.Bounds.Width / 2, this.Cell.Bounds.Y);
            Point end = new Point(start.X, this.Cell.Bounds.Y + this.Cell.Bounds.Height);
            e.Graphics.DrawLine(SystemPens.InactiveBorder, start, end);

            SizeF checkBoxGlyphSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, this.extendedState);
            Point checkBoxLocation = new Point(start.X + 4, this.Cell.Bounds.Y + (int)((this.Cell.Bounds.Height - checkBoxGlyphSize.Height) / 2f));
            CheckBoxRenderer.DrawCheckBox(e.Graphics, checkBoxLocation, this.extendedState);

            // The check box starts 4 pixels right of the divider, so the label starts 2 pixels
            // after the glyph. With a 13 pixel glyph, that is start.X + 19.
            PointF textPoint = new PointF(start.X + checkBoxGlyphSize.Width + 2 + 4, this.Cell.Bounds.Y + (this.Cell.Bounds.Height - TextRenderer.MeasureText("Extended", this.Cell.Font).Height) / 2);
            e.Graphics.DrawString("Extended", this.Cell.Font, foreColorBrush, textPoint);
        }

        public override bool NeedEditControl
        {
            get
            {
                return true;
            }
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            // Space toggles the flag unless the property is read-only, with the same checks as the
            // mouse path.
            if (e.KeyCode == Keys.Space)
            {
                IPmCANIdentifierInternal pmCANIdentifierInternal = this.PropertyHolder.Value as IPmCANIdentifierInternal;
                if (pmCANIdentifierInternal != null && !this.PropertyHolder.IsReadOnly && !this.PropertyHolder.IsReadOnlyByDependencies && !this.PropertyHolder.IsReadOnlyByParent)
                {
                    pmCANIdentifierInternal.Extended = !pmCANIdentifierInternal.Extended;
                    this.extended = pmCANIdentifierInternal.Extended;
                    e.Handled = true;
                    this.InitCheckedState(new Point(-1, -1));
                }
            }
            else if (e.Modifiers == Keys.None)
            {
                // Only hex digit keys open the editor. The key is then re-sent so the typed
                // character lands in the new editor; (char)KeyValue gives '0' to '9' or 'A' to
                // 'F'.
                if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9 || e.KeyCode >= Keys.A && e.KeyCode <= Keys.F)
                {
                    this.PropertyHolder.ShowEditor();
                    SendKeys.SendWait(((char)e.KeyValue).ToString());
                    e.Handled = true;
                }
                else if (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9)
                {
                    this.PropertyHolder.ShowEditor();
                    // Numpad key values are 48 above the character codes, so NumPad7 (103) becomes
                    // 55, which is '7'.
                    SendKeys.SendWait(((char)(e.KeyValue - 48)).ToString());
                    e.Handled = true;
                }
            }
            // The base handler runs for every key, including keys this method marked as handled.
            base.OnKeyDown(e);
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            // While mouseDown is set, InitCheckedState picks the pressed look whenever the pointer
            // is over the check box.
            this.mouseDown = true;
            this.InitCheckedState(e.Location);
        }

        public override void OnMouseEnter(EventArgs e)
        {
            this.InitCheckedState(new Point(-1, -1));
        }

        public override void OnMouseLeave(EventArgs e)
        {
            this.InitCheckedState(new Point(-1, -1));
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            this.InitCheckedState(e.Location);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            this.mouseDown = false;
            // On a read-only property, the release only clears the pressed look through the final
            // InitCheckedState call.
            if (!this.PropertyHolder.IsReadOnly && !this.PropertyHolder.IsReadOnlyByDependencies && !this.PropertyHolder.IsReadOnlyByParent)
            {
                // The flag is toggled on the identifier, and the cache copies the result.
                // InitCheckedState below then sees a new checked state and repaints.
                if (this.checkBoxRectangle.Contains(e.Location))
                {
                    IPmCANIdentifierInternal pmCANIdentifierInternal = this.PropertyHolder.Value as IPmCANIdentifierInternal;
                    if (pmCANIdentifierInternal != null)
                    {
                        pmCANIdentifierInternal.Extended = !pmCANIdentifierInternal.Extended;
                        this.extended = pmCANIdentifierInternal.Extended;
                    }
                }
                else
                {
                    // A click on the value half opens the editor and marks the cache for reload on
                    // the next Draw. The early return skips the state update.
                    this.PropertyHolder.ShowEditor();
                    this.dirty = true;
                    return;
                }
            }
            this.InitCheckedState(e.Location);
        }

        public override void OnPropertyHolderChange()
        {
            IPmCANIdentifierInternal pmCANIdentifierInternal = this.PropertyHolder.Value as IPmCANIdentifierInternal;
            if (pmCANIdentifierInternal != null)
            {
                // The cell is repainted only if the cached value or flag actually differs from the
                // identifier.
                bool change = false;
                if (this.value != pmCANIdentifierInternal.Value)
                {
                    this.value = pmCANIdentifierInternal.Value;
                    change = true;
                }
                if (this.extended != pmCANIdentifierInternal.Extended)
                {
                    this.extended = pmCANIdentifierInternal.Extended;
                    change = true;
                }

                if(change)
                {
                    // Without a parent control or cell there is nothing to invalidate, so dirty
                    // defers the reload to the next Draw.
                    if((this.ParentControl != null) && (this.Cell != null))
                    {
                        this.ParentControl.Invalidate(this.Cell.Bounds);
                        this.dirty = false;
                    }
                    else
                    {
                        this.dirty = true;
                    }
                }
            }
            // The handler moves from the previous holder to the current one, so it is added once.
            if (this.subscribedHolder != null)
            {
                // Removal matches by target and method, so a new delegate instance removes the one
                // added earlier.
                this.subscribedHolder.PropertyValueChanged -= new EventHandler(this.OnValueChanged);
            }
            this.subscribedHolder = this.PropertyHolder;
            this.PropertyHolder.PropertyValueChanged += new EventHandler(this.OnValueChanged);
            this.InitCheckedState(new Point(-1, -1));
        }

        public override void OnSizeChanged()
        {
            // With an odd width such as 101, each half is 50 wide and the last pixel column falls
            // in neither rectangle.
            int halfWidth = this.Cell.Bounds.Width / 2;
            this.valueRectangle = new Rectangle(this.Cell.Bounds.X, this.Cell.Bounds.Y, halfWidth, this.Cell.Bounds.Height);
            this.checkBoxRectangle = new Rectangle(this.Cell.Bounds.X + halfWidth, this.Cell.Bounds.Y, halfWidth, this.Cell.Bounds.Height);
            this.InitCheckedState(new Point(-1, -1));
        }

        /// <summary>
        /// Runs on each PropertyValueChanged of the subscribed holder and reloads both cached
        /// fields.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            IPmCANIdentifierInternal pmCANIdentifierInternal = this.PropertyHolder.Value as IPmCANIdentifierInternal;
            if (pmCANIdentifierInternal != null)
            {
                this.value = pmCANIdentifierInternal.Value;
                this.extended = pmCANIdentifierInternal.Extended;
                this.InitCheckedState(new Point(-1, -1));
                // The value may change while the check box look stays the same, and then
                // InitCheckedState does not repaint.
                if ((this.ParentControl != null) && (this.Cell != null))
                {
                    this.ParentControl.Invalidate(this.Cell.Bounds);
                }
            }
        }

        private void InitCheckedState(Point p)
        {
            // The pressed look takes precedence over the hot look, and the normal look applies
            // when the point misses the check box.
            CheckBoxState cbs = this.extended ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
            if (this.mouseDown && this.checkBoxRectangle.Contains(p))
            {
                cbs = this.extended ? CheckBoxState.CheckedPressed : CheckBoxState.UncheckedPressed;
            }
            else if (this.checkBoxRectangle.Contains(p))
            {
                cbs = this.extended ? CheckBoxState.CheckedHot : CheckBoxState.UncheckedHot;
            }

            // Comparing with the previous look keeps mouse moves inside the same region from
            // repainting the cell each time.
            if (this.extendedState != cbs)
            {
                this.extendedState = cbs;

                if ((this.ParentControl != null) && (this.Cell != null))
                {
                    this.ParentControl.Invalidate(this.Cell.Bounds);
                }
            }
        }

        public void Dispose()
        {
            // The handler is removed from the holder the cell currently has.
            this.PropertyHolder.PropertyValueChanged -= new EventHandler(this.OnValueChanged);
        }

        /// <summary>
        /// Cached identifier value, shown in hex by Draw.
        /// </summary>
        private int value;
        private bool extended;
        private bool mouseDown;
        /// <summary>
        /// Set when the cache may be stale and must be reloaded from the holder before painting.
        /// </summary>
        private bool dirty;
        /// <summary>
        /// The holder OnValueChanged is attached to, so a holder swap can detach it from the old
        /// one.
        /// </summary>
        private IPropertyHolder subscribedHolder;
        /// <summary>
        /// The look drawn for the check box; InitCheckedState compares against it to decide on
        /// repainting.
        /// </summary>
        private CheckBoxState extendedState = CheckBoxState.UncheckedNormal;
        private Rectangle valueRectangle = Rectangle.Empty;
        /// <summary>
        /// Right half of the cell, used for hit tests; empty until OnSizeChanged runs.
        /// </summary>
        private Rectangle checkBoxRectangle = Rectangle.Empty;
    }
}

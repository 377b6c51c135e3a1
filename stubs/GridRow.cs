// Stand-in for one row of the host's property grid (torneTec.Visualization.PropertyGrid). Not the
// maker's grid: a plain control that shows one property carrying an OwnerDrawCell attribute, so
// that the project's owner-drawn cells and their editing control can be run outside the host.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.Visualization.PropertyGrid
{
    /// <summary>
    /// One grid row: the property's display name on the left and its owner-drawn cell on the right.
    /// The row paints through the cell, forwards mouse and keys to it, and opens the property's
    /// EditControlCell control over the cell when the cell asks for the editor.
    /// </summary>
    public class GridRow : Control, IPropertyHolder, IGridCell, IPropertyGridContainer
    {
        private readonly object[] selectedObjects;

        private readonly PropertyDescriptor property;

        private readonly Type editorType;

        private Rectangle cellBounds;

        /// <summary>
        /// Hosts the named property of the selected objects; the property must carry an
        /// OwnerDrawCell attribute.
        /// </summary>
        public GridRow(string propertyName, params object[] selectedObjects)
        {
            this.selectedObjects = selectedObjects;
            property = TypeDescriptor.GetProperties(selectedObjects[0])[propertyName];
            OwnerDrawCellAttribute ownerDraw = (OwnerDrawCellAttribute)property.Attributes[typeof(OwnerDrawCellAttribute)];
            EditControlCellAttribute editControl = (EditControlCellAttribute)property.Attributes[typeof(EditControlCellAttribute)];
            editorType = editControl?.EditControlType;

            DoubleBuffered = true;
            BackColor = SystemColors.Window;
            Height = Font.Height + 8;

            CellContent = (GridCellContentBase)Activator.CreateInstance(ownerDraw.OwnerDrawCellType);
            CellContent.PropertyHolder = this;
            CellContent.Cell = this;
            CellContent.ParentControl = this;
            CellContent.OnPropertyHolderChange();
            CellContent.OnSizeChanged();

            foreach (object selected in selectedObjects)
            {
                INotifyPropertyChanged notifying = selected as INotifyPropertyChanged;
                if (notifying != null)
                {
                    notifying.PropertyChanged += SelectedObjectPropertyChanged;
                }
            }
        }

        /// <summary>
        /// The owner-drawn cell created from the property's OwnerDrawCell attribute.
        /// </summary>
        public GridCellContentBase CellContent { get; }

        /// <summary>
        /// The open editing control, or null while no editor is open.
        /// </summary>
        public GridCellEditingControlBase Editor { get; private set; }

        /// <summary>
        /// Raised after a value was written to the selected objects or one of them reported a
        /// change of the property.
        /// </summary>
        public event EventHandler PropertyValueChanged;

        /// <summary>
        /// The property's value on the first selected object.
        /// </summary>
        public object Value
        {
            get { return property.GetValue(selectedObjects[0]); }
        }

        /// <summary>
        /// The number of selected objects.
        /// </summary>
        public int ObjectCount
        {
            get { return selectedObjects.Length; }
        }

        /// <summary>
        /// True when the property has no setter.
        /// </summary>
        public bool IsReadOnly
        {
            get { return property.IsReadOnly; }
        }

        /// <summary>
        /// True when a DependencyInvokeBinding of the property does not hold on a selected object,
        /// that is, the named property of that object differs from the binding's value.
        /// </summary>
        public bool IsReadOnlyByDependencies
        {
            get
            {
                foreach (Attribute attribute in property.Attributes)
                {
                    DependencyInvokeBindingAttribute binding = attribute as DependencyInvokeBindingAttribute;
                    if (binding == null)
                    {
                        continue;
                    }
                    foreach (object selected in selectedObjects)
                    {
                        if (!Equals(TypeDescriptor.GetProperties(selected)[binding.PropertyName].GetValue(selected), binding.Value))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// A single row has no parent row, so it is never read-only by its parent.
        /// </summary>
        public bool IsReadOnlyByParent
        {
            get { return false; }
        }

        Rectangle IGridCell.Bounds
        {
            get { return cellBounds; }
        }

        /// <summary>
        /// Writes the value to the selected object at index and raises PropertyValueChanged.
        /// </summary>
        public void SetSingleValue(int index, object value)
        {
            property.SetValue(selectedObjects[index], value);
            PropertyValueChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        /// <summary>
        /// Opens the property's editing control over the cell, if it has one.
        /// </summary>
        public void ShowEditor()
        {
            if (editorType == null || Editor != null)
            {
                return;
            }
            Editor = (GridCellEditingControlBase)Activator.CreateInstance(editorType);
            Editor.PropertyHolder = this;
            Editor.PropertyGridContainer = this;
            Editor.Bounds = cellBounds;
            Controls.Add(Editor);
            Editor.FocusEditControl();
        }

        /// <summary>
        /// Closes the editor; commit writes its value first, otherwise the edit is dropped.
        /// </summary>
        public void CloseEditor(bool commit)
        {
            GridCellEditingControlBase editor = Editor;
            if (editor == null)
            {
                return;
            }
            if (commit)
            {
                editor.WriteValue();
            }
            Editor = null;
            Controls.Remove(editor);
            editor.Dispose();
            Focus();
            Invalidate();
        }

        private void SelectedObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cell repaints itself from its PropertyValueChanged handler.
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == property.Name)
            {
                PropertyValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void LayoutCell()
        {
            int labelWidth = Width * 2 / 5;
            cellBounds = new Rectangle(labelWidth, 0, Width - labelWidth, Height);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayoutCell();
            if (CellContent != null)
            {
                CellContent.OnSizeChanged();
            }
            if (Editor != null)
            {
                Editor.Bounds = cellBounds;
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle labelBounds = new Rectangle(0, 0, cellBounds.X, Height);
            e.Graphics.FillRectangle(SystemBrushes.Control, labelBounds);
            TextRenderer.DrawText(e.Graphics, property.DisplayName, Font, labelBounds, SystemColors.ControlText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height - 1, Width, Height - 1);
            CellContent.Draw(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            CellContent.OnKeyDown(e);
            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            if (cellBounds.Contains(e.Location))
            {
                CellContent.OnMouseDown(e);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (cellBounds.Contains(e.Location))
            {
                CellContent.OnMouseUp(e);
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            CellContent.OnMouseMove(e);
            base.OnMouseMove(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            CellContent.OnMouseEnter(e);
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            CellContent.OnMouseLeave(e);
            base.OnMouseLeave(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (object selected in selectedObjects)
                {
                    INotifyPropertyChanged notifying = selected as INotifyPropertyChanged;
                    if (notifying != null)
                    {
                        notifying.PropertyChanged -= SelectedObjectPropertyChanged;
                    }
                }
                (CellContent as IDisposable)?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

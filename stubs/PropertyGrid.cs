// Stand-in for the host's property grid (torneTec.Visualization.PropertyGrid): its attributes,
// the base classes of owner-drawn cells and editing controls, and the LED cell. Not the maker's
// code: the localizable attributes feed System.ComponentModel, so a standard PropertyGrid shows the
// project's own texts.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace torneTec.Visualization
{
    public class HelpIDAttribute : Attribute
    {
        public HelpIDAttribute(int helpId)
        {
            HelpId = helpId;
        }

        public int HelpId { get; }
    }
}

namespace torneTec.Visualization.PropertyGrid
{
    /// <summary>
    /// Looks a key up in the named resources of the named assembly.
    /// </summary>
    internal static class ResourceLookup
    {
        public static string GetString(string resourceKey, string resourceNamespace, string assemblyName)
        {
            try
            {
                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName)
                    ?? Assembly.Load(assemblyName);
                return new ResourceManager(resourceNamespace, assembly).GetString(resourceKey) ?? resourceKey;
            }
            catch (Exception e) when (e is MissingManifestResourceException || e is System.IO.IOException || e is BadImageFormatException)
            {
                return resourceKey;
            }
        }
    }

    public class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string resourceNamespace;

        private readonly string assemblyName;

        public LocalizableDisplayNameAttribute(string resourceKey, string resourceNamespace, string assemblyName)
            : base(resourceKey)
        {
            this.resourceNamespace = resourceNamespace;
            this.assemblyName = assemblyName;
        }

        public override string DisplayName
        {
            get { return ResourceLookup.GetString(DisplayNameValue, resourceNamespace, assemblyName); }
        }
    }

    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        private readonly string resourceNamespace;

        private readonly string assemblyName;

        public LocalizableDescriptionAttribute(string resourceKey, string resourceNamespace, string assemblyName)
            : base(resourceKey)
        {
            this.resourceNamespace = resourceNamespace;
            this.assemblyName = assemblyName;
        }

        public override string Description
        {
            get { return ResourceLookup.GetString(DescriptionValue, resourceNamespace, assemblyName); }
        }
    }

    public class LocalizableCategoryAttribute : CategoryAttribute
    {
        private readonly string resourceNamespace;

        private readonly string assemblyName;

        public LocalizableCategoryAttribute(string resourceKey, string resourceNamespace, string assemblyName, int sortOrder)
            : base(resourceKey)
        {
            this.resourceNamespace = resourceNamespace;
            this.assemblyName = assemblyName;
            SortOrder = sortOrder;
        }

        public int SortOrder { get; }

        protected override string GetLocalizedString(string value)
        {
            return ResourceLookup.GetString(value, resourceNamespace, assemblyName);
        }
    }

    public enum CellAlignment
    {
        Default,
        Left,
    }

    public enum DisplayFormat
    {
        Decimal,
        Hexadecimal,
        HexShort,
        IntegerHex,
        Hex,
    }

    public enum ExpandableStyle
    {
        Show,
        Collapse,
    }

    public enum ImageTextRelation
    {
        Default,
        ImageLeftOfText,
    }

    public class DependencyBindingAttribute : Attribute
    {
        public DependencyBindingAttribute(string guid, bool value)
        {
            Guid = guid;
            Value = value;
        }

        public string Guid { get; }

        public bool Value { get; }
    }

    public class DependencyInvokeBindingAttribute : Attribute
    {
        public DependencyInvokeBindingAttribute(string propertyName, object value)
        {
            PropertyName = propertyName;
            Value = value;
        }

        public string PropertyName { get; }

        public object Value { get; }
    }

    public class DependencyMasterAttribute : Attribute
    {
        public DependencyMasterAttribute(string guid)
        {
            Guid = guid;
        }

        public string Guid { get; }
    }

    public class DisplayFormatAttribute : Attribute
    {
        public DisplayFormatAttribute(DisplayFormat format)
        {
            Format = format;
        }

        public DisplayFormat Format { get; }
    }

    public class EditControlCellAttribute : Attribute
    {
        public EditControlCellAttribute(Type editControlType)
        {
            EditControlType = editControlType;
        }

        public Type EditControlType { get; }
    }

    public class ExpandableStyleAttribute : Attribute
    {
        public ExpandableStyleAttribute(ExpandableStyle style)
        {
            Style = style;
        }

        public ExpandableStyle Style { get; }
    }

    public class OwnerDrawCellAttribute : Attribute
    {
        public OwnerDrawCellAttribute(Type ownerDrawCellType)
        {
            OwnerDrawCellType = ownerDrawCellType;
        }

        public Type OwnerDrawCellType { get; }
    }

    public class SortOrderAttribute : Attribute
    {
        public SortOrderAttribute(int sortOrder)
        {
            SortOrder = sortOrder;
        }

        public int SortOrder { get; }
    }

    public class UnitAttribute : Attribute
    {
        public UnitAttribute(string unit)
        {
            Unit = unit;
        }

        public string Unit { get; }
    }

    /// <summary>
    /// The grid's view of the property a cell shows.
    /// </summary>
    public interface IPropertyHolder
    {
        object Value { get; }

        int ObjectCount { get; }

        void SetSingleValue(int index, object value);

        void CloseEditor(bool commit);

        void ShowEditor();

        bool IsReadOnly { get; }

        bool IsReadOnlyByDependencies { get; }

        bool IsReadOnlyByParent { get; }

        event EventHandler PropertyValueChanged;
    }

    /// <summary>
    /// The cell's place and font in the grid.
    /// </summary>
    public interface IGridCell
    {
        Rectangle Bounds { get; }

        Font Font { get; }
    }

    public interface IPropertyGridContainer
    {
        Font Font { get; }
    }

    /// <summary>
    /// A value shown as a row of lamps, each with a colour and a label.
    /// </summary>
    public interface ILedDisplay
    {
        int Count { get; }

        Color GetColor(int index);

        string GetString(int index);

        CellAlignment CellAlignment { get; }

        ImageTextRelation ImageTextRelation { get; }
    }

    /// <summary>
    /// The base of an owner-drawn cell; the grid row sets the holder, the cell and the parent.
    /// </summary>
    public abstract class GridCellContentBase
    {
        public IPropertyHolder PropertyHolder { get; internal set; }

        public IGridCell Cell { get; internal set; }

        public Control ParentControl { get; internal set; }

        public virtual void Draw(PaintEventArgs e)
        {
        }

        public virtual bool NeedEditControl
        {
            get { return false; }
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        public virtual void OnMouseDown(MouseEventArgs e)
        {
        }

        public virtual void OnMouseEnter(EventArgs e)
        {
        }

        public virtual void OnMouseLeave(EventArgs e)
        {
        }

        public virtual void OnMouseMove(MouseEventArgs e)
        {
        }

        public virtual void OnMouseUp(MouseEventArgs e)
        {
        }

        public virtual void OnPropertyHolderChange()
        {
        }

        public virtual void OnSizeChanged()
        {
        }
    }

    /// <summary>
    /// The base of a control that edits a cell in place.
    /// </summary>
    public abstract class GridCellEditingControlBase : Control
    {
        public IPropertyHolder PropertyHolder { get; internal set; }

        public virtual IPropertyGridContainer PropertyGridContainer { get; set; }

        public virtual void FocusEditControl()
        {
        }

        public virtual void ResetValue()
        {
        }

        public virtual void WriteValue()
        {
        }
    }

    /// <summary>
    /// Draws one lamp and its label for each item of an ILedDisplay value.
    /// </summary>
    public class OwnerDrawGlyphLedCell : GridCellContentBase
    {
        /// <summary>
        /// Repaints the lamps whenever the holder reports a change of the value.
        /// </summary>
        public override void OnPropertyHolderChange()
        {
            PropertyHolder.PropertyValueChanged += (sender, e) => ParentControl?.Invalidate(Cell.Bounds);
        }

        public override void Draw(PaintEventArgs e)
        {
            ILedDisplay leds = PropertyHolder.Value as ILedDisplay;
            if (leds == null || Cell == null)
            {
                return;
            }
            Rectangle bounds = Cell.Bounds;
            int width = bounds.Width / Math.Max(1, leds.Count);
            int lamp = Math.Max(4, Math.Min(bounds.Height - 4, 12));
            for (int index = 0; index < leds.Count; ++index)
            {
                int x = bounds.X + index * width + 2;
                int y = bounds.Y + (bounds.Height - lamp) / 2;
                using (Brush brush = new SolidBrush(leds.GetColor(index)))
                {
                    e.Graphics.FillEllipse(brush, x, y, lamp, lamp);
                }
                e.Graphics.DrawEllipse(Pens.Black, x, y, lamp, lamp);
                TextRenderer.DrawText(e.Graphics, leds.GetString(index), Cell.Font, new Point(x + lamp + 2, bounds.Y + (bounds.Height - Cell.Font.Height) / 2), SystemColors.ControlText);
            }
        }
    }
}

/*
 * Groups a CCP device's reference page and working page under one object that COM automation
 * clients and a property grid can both read. The constructor builds one CCPReferencePage and one
 * CCPWorkingPage from the same CCPPlatform, and the class only hands those instances out; it has
 * no setters. The explicit interface getters reuse the STAInvoker re-entry pattern and return the
 * same objects as the public properties.
 */
using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Automation.Internal;
using torneTec.Visualization.PropertyGrid;
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using PmAutomation = torneTec.PlatformManagement.Automation;


namespace torneTec.PlatformObjects
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmCCPPageConcept))]
    [Guid("0AB52906-A242-4A70-B7B0-5E0EE309F319")]
    public class CCPPageConcept : IPmCCPPageConcept
    {
        #region IPmCCPPageConcept Members

        /// <summary>
        /// When InvokeRequired is true, the getter re-runs itself through m_STAInvoker by its
        /// interface-qualified name; otherwise it returns the public ReferencePage inside an
        /// AutomationFlag(true) scope. The name string must match exactly, or
        /// Delegate.CreateDelegate throws.
        /// </summary>
        PmAutomation.IPmCCPReferencePage PmAutomation.IPmCCPPageConcept.ReferencePage
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<PmAutomation.IPmCCPReferencePage> method = (STAInvoker.STACallWrapper<PmAutomation.IPmCCPReferencePage>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<PmAutomation.IPmCCPReferencePage>), this, "torneTec.PlatformManagement.Automation.IPmCCPPageConcept.get_ReferencePage");
                    return m_STAInvoker.Call(method);
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return this.ReferencePage;
                }
            }
        }

        /// <summary>
        /// Same pattern as ReferencePage, applied to the working page.
        /// </summary>
        PmAutomation.IPmCCPWorkingPage PmAutomation.IPmCCPPageConcept.WorkingPage
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<PmAutomation.IPmCCPWorkingPage> method = (STAInvoker.STACallWrapper<PmAutomation.IPmCCPWorkingPage>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<PmAutomation.IPmCCPWorkingPage>), this, "torneTec.PlatformManagement.Automation.IPmCCPPageConcept.get_WorkingPage");
                    return m_STAInvoker.Call(method);
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return this.WorkingPage;
                }
            }
        }

        #endregion

        #region Fields

        private CCPPlatform platform;
        private CCPReferencePage referencePage;
        private CCPWorkingPage workingPage;

        #endregion

        /// <summary>
        /// Each instance owns its own invoker, which both explicit getters consult before returning
        /// a page.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// Both page objects are created once here and share the caller's platform. Each getter
        /// therefore returns the same instance for the lifetime of this object.
        /// </summary>
        public CCPPageConcept(CCPPlatform platform)
        {
            this.platform = platform;

            this.referencePage = new CCPReferencePage(platform);
            this.workingPage = new CCPWorkingPage(platform);
        }

        #region Properties

        /// <summary>
        /// ExpandableObjectConverter lets a property grid show the page's own properties as a
        /// nested, expandable entry; WorkingPage below uses the same converter.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [SortOrderAttribute(80)]
        [LocalizableDisplayNameAttribute("IDS_CATEGORY_RP", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescriptionAttribute("IDS_DESCRIPTION_RP", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.HelpID(50360377)]
        public CCPReferencePage ReferencePage
        {
            get { return referencePage; }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [SortOrderAttribute(100)]
        [LocalizableDisplayNameAttribute("IDS_CATEGORY_WP", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescriptionAttribute("IDS_DESCRIPTION_WP", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.HelpID(50360378)]
        public CCPWorkingPage WorkingPage
        {
            get { return workingPage; }
        }

        #endregion
    }
}

// Stand-in for the DevExpress controls: appearance, look-and-feel and tooltip settings are kept
// as plain values and change nothing on screen.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }

    public enum WordWrap { Default, Wrap, NoWrap }

    public enum DefaultBoolean { True, False, Default }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
    }

    /// <summary>Font and colours, given on to the control that owns them.</summary>
    public class AppearanceObject
    {
        private readonly Control m_owner;

        public AppearanceObject(Control owner)
        {
            m_owner = owner;
        }

        public Font Font
        {
            get { return m_owner.Font; }
            set { m_owner.Font = value; }
        }

        public Color BackColor
        {
            get { return m_owner.BackColor; }
            set { m_owner.BackColor = value; }
        }

        public Color ForeColor
        {
            get { return m_owner.ForeColor; }
            set { m_owner.ForeColor = value; }
        }

        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }

    public class DefaultToolTipController : Component
    {
        public DefaultToolTipController(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// Does nothing in this stub. In DevExpress it lets the tooltips of that control render
        /// HTML-like formatting tags.
        /// </summary>
        public void SetAllowHtmlText(Control control, DefaultBoolean value)
        {
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }

    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel(IContainer container)
        {
            container.Add(this);
        }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }
}

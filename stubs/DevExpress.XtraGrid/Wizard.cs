// Stands in for DevExpress.XtraWizard: a wizard control that shows one page at a time under a header with the page's
// title and description, with Back, Next, Finish and Cancel buttons; Finish and Cancel close the form it is on.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace DevExpress.XtraWizard
{
    /// <summary>
    /// Pages from Pages become child controls filling the wizard, and only the selected one is
    /// visible, while the header and buttons follow the selection. Back and Next move through Pages
    /// by index and raise SelectedPageChanged, and Next becomes Finish on the last page. Finish and
    /// Cancel raise their events, then close the hosting form unless a handler sets Cancel.
    /// </summary>
    public enum WizardStyle { Wizard97, WizardAero }
    public enum Direction { Forward, Backward }

    public delegate void WizardPageChangedEventHandler(object sender, WizardPageChangedEventArgs e);

    public class WizardPageChangedEventArgs : EventArgs
    {
        public WizardPageChangedEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction)
        {
            PrevPage = prevPage; Page = page; Direction = direction;
        }
        public BaseWizardPage PrevPage { get; private set; }
        public BaseWizardPage Page { get; private set; }
        public Direction Direction { get; private set; }
    }

    /// <summary>A page: the controls on it and the title (Text) that the header shows.</summary>
    public class BaseWizardPage : Panel
    {
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text { get { return base.Text; } set { base.Text = value; (Parent as WizardControl)?.ShowHeader(); } }
    }

    public class WizardPage : BaseWizardPage
    {
        private string _descriptionText = string.Empty;

        public string DescriptionText { get { return _descriptionText; } set { _descriptionText = value ?? string.Empty; (Parent as WizardControl)?.ShowHeader(); } }
    }

    /// <summary>
    /// In this stub, welcome and completion pages get the same header and layout as other pages,
    /// unlike DevExpress, which draws them as exterior pages without the interior header.
    /// </summary>
    public class WelcomeWizardPage : BaseWizardPage
    {
    }

    public class CompletionWizardPage : BaseWizardPage
    {
    }

    public class WizardPageCollection : Utils.ListCollection<BaseWizardPage>
    {
    }

    public class WizardControl : Control, ISupportInitialize
    {
        private readonly Panel _header;
        private readonly Label _title;
        private readonly Label _description;
        private readonly Panel _buttons;
        private readonly Button _back, _next, _cancel;
        private BaseWizardPage _selectedPage;

        public WizardControl()
        {
            _title = new Label { Dock = DockStyle.Top, Height = 28, Font = new Font(Control.DefaultFont.FontFamily, 12f), Padding = new Padding(8, 6, 0, 0) };
            _description = new Label { Dock = DockStyle.Fill, Padding = new Padding(12, 2, 0, 0) };
            _header = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = SystemColors.Window };
            _header.Controls.Add(_description);
            _header.Controls.Add(_title);
            _back = new Button { Text = "< Back", Width = 75, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            _next = new Button { Text = "Next >", Width = 75, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            _cancel = new Button { Text = "Cancel", Width = 75, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            _buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            _buttons.Controls.AddRange(new Control[] { _back, _next, _cancel });
            _buttons.Layout += (s, e) =>
            {
                var right = _buttons.ClientSize.Width - 8;
                _cancel.SetBounds(right - 75, 8, 75, 24);
                _next.SetBounds(right - 163, 8, 75, 24);
                _back.SetBounds(right - 242, 8, 75, 24);
            };
            _back.Click += (s, e) => Move(-1);
            _next.Click += (s, e) => { if (IsLastPage) Finish(); else Move(1); };
            _cancel.Click += (s, e) => Cancel();
            Controls.Add(_header);
            Controls.Add(_buttons);
            Pages.CollectionChanged += (s, e) => { if (_selectedPage == null || !Pages.Contains(_selectedPage)) SelectedPage = Pages.FirstOrDefault(); };
            Size = new Size(400, 300);
        }

        public WizardPageCollection Pages { get; } = new WizardPageCollection();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        /// <summary>
        /// This value is stored but never read here, so both styles look the same, unlike
        /// DevExpress, where WizardStyle changes the layout.
        /// </summary>
        public WizardStyle WizardStyle { get; set; }
        public bool ShowHeaderImage { get; set; }

        public event WizardPageChangedEventHandler SelectedPageChanged;
        public event CancelEventHandler FinishClick;
        public event CancelEventHandler CancelClick;

        private bool IsLastPage { get { return Pages.IndexOf(_selectedPage) == Pages.Count - 1; } }

        public BaseWizardPage SelectedPage
        {
            get { return _selectedPage; }
            set { ShowPage(value, Direction.Forward, false); }
        }

        private void Move(int step)
        {
            var index = Pages.IndexOf(_selectedPage) + step;
            if (index >= 0 && index < Pages.Count) ShowPage(Pages[index], step > 0 ? Direction.Forward : Direction.Backward, true);
        }

        private void ShowPage(BaseWizardPage page, Direction direction, bool raise)
        {
            if (page == _selectedPage) return;
            var previous = _selectedPage;
            _selectedPage = page;
            foreach (var p in Pages)
            {
                if (p.Parent != this) Controls.Add(p);
                p.Visible = p == page;
            }
            if (page != null) page.BringToFront();
            ShowHeader();
            if (raise || previous != null) SelectedPageChanged?.Invoke(this, new WizardPageChangedEventArgs(previous, page, direction));
        }

        internal void ShowHeader()
        {
            var page = _selectedPage;
            _title.Text = page != null ? page.Text : Text;
            _description.Text = page is WizardPage ? ((WizardPage)page).DescriptionText : string.Empty;
            var index = Pages.IndexOf(page);
            _back.Enabled = index > 0;
            _next.Text = index == Pages.Count - 1 ? "Finish" : "Next >";
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            var page = e.Control as BaseWizardPage;
            if (page == null) return;
            page.Dock = DockStyle.Fill;
            page.Visible = page == _selectedPage;
            if (page == _selectedPage) page.BringToFront();
        }

        private void Finish()
        {
            var e = new CancelEventArgs();
            FinishClick?.Invoke(this, e);
            if (e.Cancel) return;
            var form = FindForm();
            if (form == null) return;
            if (form.Modal) form.DialogResult = DialogResult.OK;
            form.Close();
        }

        private void Cancel()
        {
            var e = new CancelEventArgs();
            CancelClick?.Invoke(this, e);
            if (e.Cancel) return;
            var form = FindForm();
            if (form == null) return;
            if (form.Modal) form.DialogResult = DialogResult.Cancel;
            form.Close();
        }

        public void BeginInit() { }

        public void EndInit()
        {
            if (_selectedPage == null) SelectedPage = Pages.FirstOrDefault();
            else ShowHeader();
        }
    }
}

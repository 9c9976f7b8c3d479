/*
 * Drives the RalsaTix PocketClock screens end to end on the shared RalsaTixApp fixture. Each test
 * inserts its own employees, sites, activities or crews, logs in by PIN, moves through the forms
 * with keys, list taps and menu clicks, and then checks what reached DataContext. UI work goes to
 * the app's thread through _app.Run. Each step waits with RalsaTixApp.WaitFor until the expected
 * form is on top or a list row is present, because forms and lists appear only after the action
 * that opens them. Each test closes its stacked forms in finally so that they do not carry into
 * the next test.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Util;
using Microsoft.Win32;
using RalsaTix.Controls;
using RalsaTix.Forms;
using Resco.Controls.AdvancedList;
using Xunit;

namespace RalsaTix.Tests
{
    /// <summary>
    /// PocketClock/GPS, licensed by the flag the test sets: PIN login with an employee inserted here, then the
    /// screens that employee's permissions open on the home screen.
    /// </summary>
    [Collection("RalsaTix")]
    public class PocketClockTests
    {
        /// <summary>
        /// The app fixture shared by the "RalsaTix" collection; its forms, settings and DataContext
        /// carry from test to test.
        /// </summary>
        private readonly RalsaTixApp _app;

        public PocketClockTests(RalsaTixApp app)
        {
            _app = app;
        }

        /// <summary>
        /// Each option number sets one permission bit: option 9 gives 1 &lt;&lt; 9 = 512, and
        /// options 7 and 11 give 128 + 2048 = 2176. The address gets its own Guid before InsertNew,
        /// and Save stores the bits that were set after insertion.
        /// </summary>
        private static Employee InsertEmployee(string first, string last, string pin, params int[] options)
        {
            Address address = new Address();
            address.Guid = Guid.NewGuid();
            Employee employee = Employee.InsertNew(null, first, null, last, null, null, Misc.Base64Encode(pin),
                DateTime.MinValue, DateTime.MinValue, 0, null, new ContactInformation(), address, null, Guid.Empty, null);
            foreach (int option in options)
                employee.Permissions |= 1L << option;
            employee.Save(null);
            return employee;
        }

        /// <summary>Types the PIN on the login panel's keys and taps the keypad's Enter.</summary>
        private void LogIn(string pin)
        {
            // Waiting for a form on top suits only a PIN that is accepted; the wrong-PIN test
            // calls LogInWith directly.
            LogInWith(pin);
            RalsaTixApp.WaitFor(() => _app.Top != null);
        }

        private void LogInWith(string pin)
        {
            // The login panel is read after StartPocketClock, so it is the panel now shown.
            _app.StartPocketClock();
            LoginPanel login = _app.Content<LoginPanel>();
            Assert.NotNull(login);
            _app.Run(() =>
            {
                // Digits go to the app's Menu control as key presses: Keys.D0 plus the digit's
                // offset turns '7' into Keys.D7, which holds only for the characters 0 to 9.
                foreach (char c in pin)
                    Key(_app.Menu, Keys.D0 + (c - '0'));
                // Enter is pressed on the login panel's private keypad field, not through the
                // menu.
                RalsaTixApp.Field<Keypad>(login, "keypad").PressKey(NumKey.Enter);
            });
        }

        private static void Key(Control control, Keys key)
        {
            // OnKeyDown is protected, so it is invoked by reflection to raise KeyDown as a real
            // key would.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new KeyEventArgs(key) });
        }

        /// <summary>A tap on a list row (as the list raises it for a click).</summary>
        private static void Tap(AdvancedList list, int row)
        {
            // ClickRow is non-public, so reflection calls it with the row index.
            typeof(AdvancedList).GetMethod("ClickRow", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { row });
        }

        private static int RowOf(AdvancedList list, Guid guid)
        {
            // Returns the index of the first row whose Guid field equals the wanted Guid, or -1
            // while that row is not listed yet, which callers poll on.
            for (int i = 0; i < list.DataRows.Count; i++)
                if (guid.Equals(EList.GetRowValueForField(list.DataRows[i], "Guid")))
                    return i;
            return -1;
        }

        private static string[] Titles(AdvancedList list)
        {
            // Reads every row's ListTitle, so a test can wait for an entity's title to appear.
            return Enumerable.Range(0, list.DataRows.Count)
                .Select(i => (string)EList.GetRowValueForField(list.DataRows[i], "ListTitle")).ToArray();
        }

        private T WaitForTop<T>() where T : Form
        {
            RalsaTixApp.WaitFor(() => _app.Top is T);
            return (T)_app.Top;
        }

        /// <summary>Picks the entity in the chooser on top; where the chooser lists groups first, through "all".</summary>
        private void Choose(Guid guid)
        {
            ChooserForm chooser = WaitForTop<ChooserForm>();
            AdvancedList list = RalsaTixApp.Field<EList>(chooser, "list");
            // The list fills after the chooser opens, so the wait accepts either the entity's row
            // or the "all" row.
            RalsaTixApp.WaitFor(() => _app.Run(() => RowOf(list, guid) >= 0 || RowOf(list, Constants.GUID_ALL) >= 0));
            // If only "all" is listed, tapping it opens a second chooser; the wait needs a chooser
            // other than the first before the entity is tapped in it.
            if (_app.Run(() => RowOf(list, guid)) < 0)
            {
                _app.Run(() => Tap(list, RowOf(list, Constants.GUID_ALL)));
                RalsaTixApp.WaitFor(() => _app.Top is ChooserForm && _app.Top != chooser);
                chooser = (ChooserForm)_app.Top;
            }
            TapWhenListed(chooser, guid);
        }

        /// <summary>Opens the entity from the list on top in its detail form, sets one field in its editor and saves.</summary>
        private void EditInDetailForm<T>(Guid guid, string item, string text) where T : Form
        {
            TapWhenListed(WaitForTop<EntityListForm>(), guid);
            T detail = WaitForTop<T>();
            _app.Click(detail, "Edit");
            // Edit opens a new form of the same type over the detail form; the change is made
            // there, and Save returns to the detail form.
            RalsaTixApp.WaitFor(() => _app.Top is T && _app.Top != detail);
            T editor = (T)_app.Top;
            EDetailView view = RalsaTixApp.Field<EDetailView>(editor, "detailView");
            // The field must exist and the editor's menu must have items before the text is set
            // and Save is clicked.
            RalsaTixApp.WaitFor(() => _app.Run(() => view.Items[item] != null && editor.Menu.MenuItems.Count > 0));
            _app.Run(() => view.Items[item].Text = text);
            _app.Click(editor, "Save");
            RalsaTixApp.WaitFor(() => _app.Top == detail);
        }

        private void TapWhenListed(Form form, Guid guid)
        {
            AdvancedList list = RalsaTixApp.Field<EList>(form, "list");
            // The tap waits until the row is listed and looks up its index again when it runs,
            // since the list can change between the two calls.
            RalsaTixApp.WaitFor(() => _app.Run(() => RowOf(list, guid) >= 0));
            _app.Run(() => Tap(list, RowOf(list, guid)));
        }

        [Fact]
        public void ClockInWithTheGpsPositionAndThePunchIsInHistory()
        {
            Address address = new Address();
            address.Guid = Guid.NewGuid();
            Jobsite site = Jobsite.InsertNew(null, "Dock 4", null, "D4", null, Guid.Empty, new ContactInformation(), address, null);
            address = new Address();
            address.Guid = Guid.NewGuid();
            Jobsite.InsertNew(null, "Dock 5", null, "D5", null, Guid.Empty, new ContactInformation(), address, null);
            Activity activity = Activity.InsertNew(null, "Framing", null, null, "F1", null, Guid.Empty);
            Activity.InsertNew(null, "Roofing", null, null, "R1", null, Guid.Empty);
            Employee employee = InsertEmployee("Ann", "Lee", "4711", 9);
            // The GPS position goes under the app's registry key and is cleared in finally, so
            // later tests see no position.
            Registry.SetValue(RalsaTixApp.GpsKey, "Position", "45.5231,-122.6765");
            try
            {
                LogIn("4711");
                HomePkForm home = WaitForTop<HomePkForm>();
                // A successful login stores the employee's Guid in AppSettings.
                Assert.Equal(employee.Guid, AppSettings.Instance.EmployeeGuid);

                _app.Run(() => Key(home, Keys.H));
                ClockMeInForm clock = WaitForTop<ClockMeInForm>();
                // Clocking in asks for a location and then a cost code. A second site and activity
                // exist, so each choice picks one row among several.
                _app.Run(() => RalsaTixApp.Field<ClockButtons>(clock, "clockButtons").PressKey(ClockButton.In));
                Choose(site.Guid);
                Choose(activity.Guid);

                KnownEvent punch = null;
                // The punch is polled for, since it is written after the last choice.
                RalsaTixApp.WaitFor(() => (punch = DataContext.Instance.FetchEntity("KnownEvent").ToArray().Cast<KnownEvent>()
                    .FirstOrDefault(k => k.EmployeeGuid == employee.Guid)) != null);
                Assert.Equal(site.Guid, punch.JobsiteGuid);
                Assert.Equal(activity.Guid, punch.ActivityGuid);
                // The registry position is stored as this XML, latitude first.
                Assert.Equal("<geoCoordinate><latitude>45.5231</latitude><longitude>-122.6765</longitude></geoCoordinate>", punch.Location);

                LogIn("4711");
                home = WaitForTop<HomePkForm>();
                _app.Run(() => Key(home, Keys.I));
                HistoryListForm history = WaitForTop<HistoryListForm>();
                RalsaTixApp.WaitFor(() => _app.Run(() => Titles(RalsaTixApp.Field<EList>(history, "list"))).Contains(employee.ListTitle));
            }
            finally
            {
                Registry.SetValue(RalsaTixApp.GpsKey, "Position", "");
                _app.CloseStackedForms();
            }
        }

        [Fact]
        public void AWrongPinKeepsTheLoginAndAClockOnlyEmployeeGetsTheClockScreen()
        {
            Employee employee = InsertEmployee("Ida", "Clock", "7531");
            try
            {
                // LogInWith does not wait for a form, so a wrong PIN can be checked: the panel is
                // enabled again, nothing is on top and no employee is set.
                LogInWith("0000");
                LoginPanel login = _app.Content<LoginPanel>();
                RalsaTixApp.WaitFor(() => _app.Run(() => login.Enabled));
                Assert.Null(_app.Top);
                Assert.Equal(Guid.Empty, AppSettings.Instance.EmployeeGuid);

                LogIn("7531");
                // An employee with no permission bits lands straight on ClockMeInForm instead of
                // the home screen.
                WaitForTop<ClockMeInForm>();
                Assert.Equal(employee.Guid, AppSettings.Instance.EmployeeGuid);
            }
            finally
            {
                _app.CloseStackedForms();
            }
        }

        /// <summary>A location and a cost code of the test's own, for the chooser's later steps.</summary>
        private static Jobsite InsertSiteAndActivity(string name, out Activity activity)
        {
            Address address = new Address();
            address.Guid = Guid.NewGuid();
            // The site and activity are named from name, so each test's rows can be told apart
            // from those of other tests.
            activity = Activity.InsertNew(null, name + " work", null, null, null, null, Guid.Empty);
            return Jobsite.InsertNew(null, name, null, null, null, Guid.Empty, new ContactInformation(), address, null);
        }

        [Fact]
        public void AnEmployeeClockedInForIsListedInWhoIsHere()
        {
            Employee worker = InsertEmployee("Bo", "Ring", "1357");
            // Clocked out earlier: Who's Here must find the newer punch first.
            KnownEvent.InsertNew(null, worker.Guid, worker.Guid, Guid.Empty, Constants.GUID_CLOCK_OUT, null, DateTime.Now.AddMinutes(-5), null, Guid.Empty);
            Activity activity;
            Jobsite site = InsertSiteAndActivity("Gate 9", out activity);
            // The foreman has options 7 and 11, that is bits worth 128 and 2048.
            InsertEmployee("Cy", "Foreman", "2468", 7, 11);
            try
            {
                LogIn("2468");
                HomePkForm home = WaitForTop<HomePkForm>();
                _app.Run(() => Key(home, Keys.C));
                ClockInForForm clockFor = WaitForTop<ClockInForForm>();
                // In on Clock In For asks for the worker, then the location, then the cost code;
                // the form comes back on top once the punch is made.
                _app.Run(() => RalsaTixApp.Field<Button>(clockFor, "buttonIn").PerformClick());
                Choose(worker.Guid);
                Choose(site.Guid);
                Choose(activity.Guid);
                RalsaTixApp.WaitFor(() => _app.Top == clockFor);
                _app.Click(clockFor, "Back");

                _app.Run(() => Key(WaitForTop<HomePkForm>(), Keys.W));
                WhoHereForm whoHere = WaitForTop<WhoHereForm>();
                RalsaTixApp.WaitFor(() => _app.Run(() => Titles(RalsaTixApp.Field<EList>(whoHere, "list"))).Contains(worker.ListTitle));
            }
            finally
            {
                _app.CloseStackedForms();
            }
        }

        [Fact]
        public void ClockInForPunchesTheCrewMembersLeftTickedInTheConfirmation()
        {
            Employee a = InsertEmployee("Ivy", "Team", "1212");
            Employee b = InsertEmployee("Jon", "Team", "3434");
            // ProcessChanges adds both members and removes none.
            Group crew = Group.InsertNew(null, "Roof crew", (short)Group.CrewGroupKind, Guid.Empty);
            Group.ProcessChanges(crew.Guid, new System.Collections.Generic.List<Guid> { a.Guid, b.Guid }, new System.Collections.Generic.List<Guid>());
            Activity activity;
            Jobsite site = InsertSiteAndActivity("Gate 10", out activity);
            InsertEmployee("Kim", "Lead", "5656", 7);
            try
            {
                LogIn("5656");
                HomePkForm home = WaitForTop<HomePkForm>();
                _app.Run(() => Key(home, Keys.C));
                ClockInForForm clockFor = WaitForTop<ClockInForForm>();
                _app.Run(() => RalsaTixApp.Field<Button>(clockFor, "buttonIn").PerformClick());
                ChooserForm crews = WaitForTop<ChooserForm>();
                TapWhenListed(crews, crew.Guid);
                RalsaTixApp.WaitFor(() => _app.Top is ChooserForm && _app.Top != crews);
                // Choosing the crew opens a second chooser, where the entire group entry takes
                // every member.
                TapWhenListed(_app.Top, Constants.GUID_ENTIRE_GROUP);
                Choose(site.Guid);
                Choose(activity.Guid);

                CrewConfirmForm confirm = WaitForTop<CrewConfirmForm>();
                // Tapping a member in the confirmation unticks that member, so only the other
                // member is punched.
                TapWhenListed(confirm, b.Guid);
                _app.Click(confirm, "Confirm");
                RalsaTixApp.WaitFor(() => _app.Top == clockFor);
                KnownEvent[] punches = DataContext.Instance.FetchEntity("KnownEvent").ToArray().Cast<KnownEvent>()
                    .Where(k => k.EmployeeGuid == a.Guid || k.EmployeeGuid == b.Guid).ToArray();
                // Exactly one punch exists for the two crew members, and it belongs to the member
                // left ticked.
                Assert.Equal(a.Guid, Assert.Single(punches).EmployeeGuid);
                Assert.Equal(site.Guid, punches[0].JobsiteGuid);
            }
            finally
            {
                _app.CloseStackedForms();
            }
        }

        [Fact]
        public void AnEmployeeEditedInItsDetailFormIsSaved()
        {
            // Options 1 and 4 set the bits worth 2 and 16, 18 in all.
            Employee employee = InsertEmployee("Dee", "Oldname", "8642", 1, 4);
            try
            {
                LogIn("8642");
                HomePkForm home = WaitForTop<HomePkForm>();
                _app.Run(() => Key(home, Keys.E));
                EntityListForm employees = WaitForTop<EntityListForm>();
                TapWhenListed(employees, employee.Guid);
                EmployeeDetailForm detail = WaitForTop<EmployeeDetailForm>();
                _app.Click(detail, "Edit");
                RalsaTixApp.WaitFor(() => _app.Top is EmployeeDetailForm && _app.Top != detail);
                EmployeeDetailForm editor = (EmployeeDetailForm)_app.Top;
                EDetailView view = RalsaTixApp.Field<EDetailView>(editor, "detailView");
                RalsaTixApp.WaitFor(() => _app.Run(() => view.Items["lastName"] != null && editor.Menu.MenuItems.Count > 0));
                _app.Run(() => view.Items["lastName"].Text = "Newname");
                _app.Click(editor, "Save");

                RalsaTixApp.WaitFor(() => _app.Top == detail);
                // The employee is read back from DataContext rather than taken from the inserted
                // object, so the stored value is checked.
                Employee saved = (Employee)DataContext.Instance.FetchEntityWithGuid("Employee", employee.Guid);
                Assert.Equal("Newname", saved.LastName);
                Assert.True(saved.IsEdited());
            }
            finally
            {
                _app.CloseStackedForms();
            }
        }

        [Fact]
        public void AnEmployeeEditedInItsDetailFormKeepsItsWorkPhoneFaxAndCountry()
        {
            Employee employee = InsertEmployee("Eve", "Oldname", "9642", 1, 4);
            // Work phone, fax and country are saved before the login, so an edit of the last name
            // alone must keep them.
            employee.ContactInformation.SetContact(Contact.TYPE_WORK, new Contact("555-0100"));
            employee.ContactInformation.SetContact(Contact.TYPE_FAX, new Contact("555-0101"));
            employee.Address.Country = "Canada";
            employee.Save(null);
            try
            {
                LogIn("9642");
                HomePkForm home = WaitForTop<HomePkForm>();
                _app.Run(() => Key(home, Keys.E));
                EditInDetailForm<EmployeeDetailForm>(employee.Guid, "lastName", "Newname");

                Employee saved = (Employee)DataContext.Instance.FetchEntityWithGuid("Employee", employee.Guid);
                // Hydrate runs before the contact information and address are read.
                saved.Hydrate(null);
                Assert.Equal("Newname", saved.LastName);
                Assert.Equal("555-0100", saved.ContactInformation.GetContact(Contact.TYPE_WORK).Info);
                Assert.Equal("555-0101", saved.ContactInformation.GetContact(Contact.TYPE_FAX).Info);
                Assert.Equal("Canada", saved.Address.Country);
            }
            finally
            {
                _app.CloseStackedForms();
            }
        }

        [Fact]
        public void ALocationEditedInItsDetailFormSavesItsNumberAndKeepsItsWorkPhone()
        {
            Address address = new Address();
            address.Guid = Guid.NewGuid();
            address.Country = "Canada";
            ContactInformation contact = new ContactInformation();
            contact.SetContact(Contact.TYPE_WORK, new Contact("555-0200"));
            Jobsite site = Jobsite.InsertNew(null, "Pier 7", null, "P7", null, Guid.Empty, contact, address, null);
            InsertEmployee("Flo", "Sites", "8520", 2, 5);
            try
            {
                LogIn("8520");
                WaitForTop<HomePkForm>();
                // What the Locations button opens (its shortcut J is also the keypad's action key).
                _app.Run(() => FormStack.Instance.ShowForm(new EntityListForm(2, AppSettings.Instance.DefaultJobsite)));
                // The editor item idNumber is set to P8 and reads back as IdNumber.
                EditInDetailForm<JobsiteDetailForm>(site.Guid, "idNumber", "P8");

                Jobsite saved = (Jobsite)DataContext.Instance.FetchEntityWithGuid("Jobsite", site.Guid);
                saved.Hydrate(null);
                Assert.Equal("P8", saved.IdNumber);
                Assert.Equal("555-0200", saved.ContactInformation.GetContact(Contact.TYPE_WORK).Info);
                Assert.Equal("Canada", saved.Address.Country);
            }
            finally
            {
                _app.CloseStackedForms();
            }
        }

        [Fact]
        public void AFieldNoteIsAddedWithAPicture()
        {
            Employee employee = InsertEmployee("Eve", "Notes", "9753", 13);
            // Not in the folder the dialog opens in: Mono's file dialog can deadlock closing while it makes thumbnails.
            string picture = Path.Combine(Directory.CreateDirectory(Path.Combine(_app.Folder, "camera")).FullName, "site.png");
            // A small PNG is written for the dialog to open.
            using (Bitmap bitmap = new Bitmap(64, 48))
                bitmap.Save(picture, ImageFormat.Png);
            try
            {
                LogIn("9753");
                HomePkForm home = WaitForTop<HomePkForm>();
                _app.Run(() => Key(home, Keys.F));
                FieldNoteListForm notes = WaitForTop<FieldNoteListForm>();
                _app.Click(notes, "New");
                FieldNoteAddForm add = WaitForTop<FieldNoteAddForm>();
                // The handler of the employee button is invoked by reflection, and the chooser
                // then picks the employee.
                _app.Run(() => add.GetType().GetMethod("OnButtonEmployeeClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(add, new object[] { null, EventArgs.Empty }));
                Choose(employee.Guid);

                FieldNoteDetail2Form detail = WaitForTop<FieldNoteDetail2Form>();
                FieldNote note = RalsaTixApp.Field<FieldNote>(detail, "_fieldNote");
                // The detail form's private note is tied to the chosen employee.
                Assert.Equal(employee.Guid, note.AssocGuid);

                // The camera stand-in asks for a picture file; its dialog is answered here.
                _app.Menu.BeginInvoke(new MethodInvoker(() =>
                    detail.GetType().GetMethod("OnPictureBoxClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(detail, new object[] { null, EventArgs.Empty })));
                // The picture click is posted with BeginInvoke rather than run through _app.Run,
                // so the test thread stays free while the dialog is open; the first open form
                // whose type name contains Dialog is taken.
                RalsaTixApp.WaitFor(() => Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name.Contains("Dialog")));
                Form dialog = Application.OpenForms.Cast<Form>().First(f => f.GetType().Name.Contains("Dialog"));
                // On the dialog's thread, the path goes into the plain ComboBox with empty text,
                // and the button whose text without the '&' reads Open is clicked.
                dialog.BeginInvoke(new MethodInvoker(() =>
                {
                    Descendants(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = picture;
                    Descendants(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
                }));

                // The photo is stored before the form shows it.
                RalsaTixApp.WaitFor(() => _app.Run(() => RalsaTixApp.Field<PictureBox>(detail, "pictureBox").Image != null));
                // Exactly one attachment row exists for the note, and the note itself is stored.
                Assert.Single(Media.Get(null, note.Guid, (int)MediaKind.FieldNoteAttachment));
                Assert.NotNull(DataContext.Instance.FetchEntityWithGuid("FieldNote", note.Guid));
            }
            finally
            {
                _app.CloseStackedForms();
            }
        }

        /// <summary>
        /// Yields every control below the given one, depth first, each child before its own
        /// children.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control inner in Descendants(child))
                    yield return inner;
            }
        }

        [Fact]
        public void ACrewIsCreatedWithItsMembers()
        {
            Employee a = InsertEmployee("Fay", "Crew", "1122");
            Employee b = InsertEmployee("Gus", "Crew", "3344");
            InsertEmployee("Hal", "Boss", "5566", 12);
            try
            {
                LogIn("5566");
                HomePkForm home = WaitForTop<HomePkForm>();
                _app.Run(() => Key(home, Keys.R));
                GroupListForm crews = WaitForTop<GroupListForm>();
                _app.Click(crews, "New");
                GroupAddForm name = WaitForTop<GroupAddForm>();
                // The crew is named on GroupAddForm, and Next opens the member list, where each
                // tap ticks one employee.
                _app.Run(() => RalsaTixApp.Field<TextBox>(name, "textBoxName").Text = "Night crew");
                _app.Click(name, "Next");
                GroupDetailForm members = WaitForTop<GroupDetailForm>();
                TapWhenListed(members, a.Guid);
                TapWhenListed(members, b.Guid);
                _app.Click(members, "Save");

                Group crew = null;
                // The crew is polled for by name among crew-kind groups once Save has been
                // clicked.
                RalsaTixApp.WaitFor(() => (crew = DataContext.Instance.FetchGroupsWithKind(Group.CrewGroupKind).Cast<Group>()
                    .FirstOrDefault(g => g.Name == "Night crew")) != null);
                // Both Guid lists are sorted, so the order of the members does not matter.
                Assert.Equal(new[] { a.Guid, b.Guid }.OrderBy(g => g),
                    crew.BasicEntities.Cast<IGuid>().Select(e => e.Guid).OrderBy(g => g));
            }
            finally
            {
                _app.CloseStackedForms();
            }
        }

        /// <summary>A button drawn without a border still shows its fill colour, and the highlight while pressed.</summary>
        [Fact]
        public void ABorderlessButtonShowsItsFillAndThePressedHighlight()
        {
            // A black back colour and a white fill let the centre pixel (20, 10) of the 40 by 20
            // drawing show the fill.
            using (EButton button = new EButton { BackColor = Color.Black, FillColor = Color.White, Size = new Size(40, 20) })
            using (Bitmap bitmap = new Bitmap(40, 20))
            {
                button.DrawToBitmap(bitmap, new Rectangle(0, 0, 40, 20));
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(20, 10).ToArgb());
                // While Pressed is set, the same pixel shows the system highlight colour instead
                // of the fill.
                button.Pressed = true;
                button.DrawToBitmap(bitmap, new Rectangle(0, 0, 40, 20));
                Assert.Equal(SystemColors.Highlight.ToArgb(), bitmap.GetPixel(20, 10).ToArgb());
            }
        }
    }
}

/*
 * Holds the fields of one issue case and turns them into the parts of a multipart/form-data
 * request body. String values are trimmed whenever they are stored, both in the constructors and
 * in the setters, so a null string argument throws. ToHTTP writes one part per form field through
 * AddNameValue and derives a title from the exception when none was set. It also gathers the
 * serial number, description and exception chain into one event text, and appends any attached
 * files that exist on disk through AddFiles. The boundary passed to ToHTTP is reused unchanged by
 * every part, so it has to match the boundary declared in the request's Content-Type header.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace garsaTra.Common.IssueReporting.FogBugz
{
    /// <summary>
    /// Summary description for Command.
    /// </summary>
    public class Command
    {
        #region Private Variables
        private int _caseNumber;
        private string _serialNumber = string.Empty;
        private string _project = string.Empty;
        private string _version = string.Empty;
        private string _area = string.Empty;
        private string _email = string.Empty;
        private CommandType _type;
        /// <summary>
        /// May stay null; ToHTTP then falls back to "(unknown)" for an empty title and leaves the
        /// exception section out of the event text.
        /// </summary>
        private Exception _exception;
        private CommandCategory _category;
        /// <summary>
        /// Paths added through AddFile; a path that does not exist when ToHTTP runs is skipped
        /// rather than failing the request.
        /// </summary>
        private List<string> _files = new List<string>();
        private string _title = string.Empty;
        private string _description = string.Empty;
        #endregion

        #region Constructors
        public Command()
        {
        }

        /// <summary>
        /// Leaves _title empty, so ToHTTP later builds the title from ex through
        /// GetExceptionDescription.
        /// </summary>
        public Command(CommandType type, string serialNumber, string project, string version, string area,
             CommandCategory category, string email, Exception ex)
            : this()
        {
            _type = type;
            _serialNumber = serialNumber.Trim();
            _project = project.Trim();
            _version = version.Trim();
            _area = area.Trim();
            _category = category;
            _email = email.Trim();
            _exception = ex;
        }

        /// <summary>
        /// Chains to the exception constructor with a null exception, then sets the title and
        /// description on top, so the case carries only this text.
        /// </summary>
        public Command(CommandType type, string serialNumber, string project, string version, string area,
            CommandCategory category, string email, string title, string description)
            : this(type, serialNumber, project, version, area, category, email, (Exception)null)
        {
            _title = title.Trim();
            _description = description.Trim();
        }

        /// <summary>
        /// Keeps ex, so the title is still derived from the exception, while description adds free
        /// text to the event body.
        /// </summary>
        public Command(CommandType type, string serialNumber, string project, string version, string area,
            CommandCategory category, string email, string description, Exception ex)
            : this(type, serialNumber, project, version, area, category, email, ex)
        {
            _description = description.Trim();
        }
        #endregion

        #region Properties
        public int CaseNumber
        {
            get { return _caseNumber; }
            set { _caseNumber = value; }
        }
        public CommandType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value.Trim(); }
        }

        public string Project
        {
            get { return _project; }
            set { _project = value.Trim(); }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value.Trim(); }
        }

        public string Area
        {
            get { return _area; }
            set { _area = value.Trim(); }
        }

        public string Email
        {
            get { return _email; }
            set { _email = value.Trim(); }
        }

        public Exception Exception
        {
            get { return _exception; }
            set { _exception = value; }
        }

        public CommandCategory Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value.Trim(); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value.Trim(); }
        }

        /// <summary>
        /// Returns the live list, so callers can add or remove paths directly, without the trimming
        /// AddFile applies.
        /// </summary>
        public List<string> Files
        {
            get { return _files; }
        }
        #endregion

        #region Public Methods
        public void AddFile(string fullPath)
        {
            _files.Add(fullPath.Trim());
        }

        #endregion

        /// <summary>
        /// Returns the body as an ordered list of byte arrays that must be written to the request
        /// in sequence; concatenated, they form the whole form body. An empty Email is overwritten
        /// with a fixed fallback address on the object itself, so the change outlasts the call.
        /// </summary>
        public List<byte[]> ToHTTP(string boundry)
        {
            List<byte[]> values = new List<byte[]>();

            if (_email.Trim().Length == 0)
            {
                _email = "issue@vendor.example";
            }

            // The command name is the CommandType member name in lower case, e.g. New becomes
            // "new".
            values.AddRange(AddNameValue(boundry, "cmd", _type.ToString().ToLower()));

            // Title precedence is an explicit title, then a summary of the exception, then the
            // literal placeholder. With an exception, Version must be non-empty, because
            // GetExceptionDescription throws ArgumentNullException on an empty format.
            string title = _title;
            if (title == string.Empty)
            {
                if (_exception != null)
                {
                    title = GetExceptionDescription(_exception, _version);
                }
                else
                {
                    title = "(unknown)";
                }
            }
            values.AddRange(AddNameValue(boundry, "sTitle", title));
            values.AddRange(AddNameValue(boundry, "sProject", _project));
            values.AddRange(AddNameValue(boundry, "sVersion", _version));
            values.AddRange(AddNameValue(boundry, "sArea", _area));
            values.AddRange(AddNameValue(boundry, "sCustomerEmail", _email));
            // The scout description field receives the same text as the title.
            values.AddRange(AddNameValue(boundry, "sScoutDescription", title));
            values.AddRange(AddNameValue(boundry, "sCategory", _category.ToString()));
            values.AddRange(AddNameValue(boundry, "cols", "sScoutMessage"));

            StringBuilder msg = new StringBuilder();
            // The event text is built in a fixed order: customer email, optional serial number
            // lookup line, description, exception message, each inner exception, then the stack
            // trace. Sections with no data are left out.
            msg.AppendFormat("Customer Lookup:\r\n{0}\r\n", this._email);
            if (this._serialNumber.Length != 0)
            {
                msg.AppendFormat("http://apps.vendor.example/etadmin/FindSerialNumber.aspx?s_SerialNumber={0}\r\n\r\n", this._serialNumber);
            }
            

            if (_description != string.Empty)
            {
                msg.AppendFormat("Description:\r\n{0}\r\n\r\n", _description);
            }

            if (_exception != null)
            {
                // Only the outer exception's Message is written here; inner exceptions are written
                // in full by ProcessInnerException.
                msg.AppendFormat("Exception:\r\n{0}\r\n\r\n", _exception.Message);

                ProcessInnerException(msg, _exception);

                if (_exception.StackTrace != null)
                    msg.AppendFormat("Stack Trace:\r\n{0}\r\n", _exception.StackTrace);
            }

            values.AddRange(AddNameValue(boundry, "sEvent", msg.ToString()));

            // AddFiles always ends with an nFileCount part, even when none of the paths exists, in
            // which case that part reports 0.
            if (_files.Count > 0)
            {
                List<byte[]> bytes = AddFiles(boundry);

                if (bytes.Count > 0)
                {
                    values.AddRange(bytes);
                }
            }

            return values;
        }

        /// <summary>
        /// Walks the InnerException chain recursively, one level per call, writing each inner
        /// exception through its ToString, which includes its type, message and stack trace. The
        /// outermost exception itself is not written here.
        /// </summary>
        private void ProcessInnerException(StringBuilder message, Exception ex)
        {
            if (ex.InnerException != null)
            {
                message.AppendFormat("InnerException:\r\n{0}\r\n\r\n", ex.InnerException);
                ProcessInnerException(message, ex.InnerException);
            }
        }

        private List<byte[]> AddFiles(string boundry)
        {
            ASCIIEncoding ascii = new ASCIIEncoding();
            UTF8Encoding encoding = new UTF8Encoding();
            List<byte[]> fileBytes = new List<byte[]>();
            int fileCount = 0;

            // Each existing file becomes one part named File1, File2 and so on. fileCount rises
            // only for files that exist, so the numbers stay consecutive when paths are skipped.
            foreach (string file in _files)
            {
                if (System.IO.File.Exists(file))
                {
                    System.IO.FileStream fs = new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                    System.IO.BinaryReader br = new System.IO.BinaryReader(fs);

                    fileBytes.Add(ascii.GetBytes("--" + boundry + "\r\n"));
                    // The filename is the text after the last backslash, e.g. C:\logs\run.zip
                    // gives run.zip; a path with no backslash is used whole, because LastIndexOf
                    // returns -1 and the substring then starts at 0.
                    fileBytes.Add(ascii.GetBytes(string.Format("Content-Disposition: form-data; name=\"File{0}\"; filename=\"{1}\"\r\n", (fileCount += 1), file.Substring(file.LastIndexOf("\\") + 1))));
                    fileBytes.Add(ascii.GetBytes("Content-Transfer-Encoding: base64\r\n"));
                    fileBytes.Add(ascii.GetBytes(string.Format("Content-Type: {0}\r\n\r\n", GetMIMEType(file))));
                    // The whole file is read in one call and added as raw bytes.
                    fileBytes.Add(br.ReadBytes(((Int32)fs.Length)));
                    fileBytes.Add(ascii.GetBytes("\r\n"));

                    br.Close();
                    fs.Close();
                }
            }

            fileBytes.AddRange(AddNameValue(boundry, "nFileCount", fileCount.ToString()));

            return fileBytes;
        }

        /// <summary>
        /// Looks up the file's extension in the registry's MIME content type database under
        /// HKEY_CLASSES_ROOT. Each subkey name there is a content type, and its Extension value is
        /// compared case-insensitively with the lowercased extension, dot included. The first match
        /// is returned; with no match the result is text/plain.
        /// </summary>
        private string GetMIMEType(string file)
        {
            System.Security.Permissions.RegistryPermission rp;
            rp = new System.Security.Permissions.RegistryPermission(
                System.Security.Permissions.RegistryPermissionAccess.Read, @"\HKEY_CLASSES_ROOT");

            Microsoft.Win32.RegistryKey mimeDB = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"MIME\Database\Content Type");
            System.IO.FileInfo fi = new System.IO.FileInfo(file);
            string extension = fi.Extension.ToLower();
            string result = "text/plain";
            Microsoft.Win32.RegistryKey rk;

            foreach (string ct in mimeDB.GetSubKeyNames())
            {
                rk = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(
                    string.Format(@"MIME\Database\Content Type\{0}", ct));
                if (rk.GetValue("Extension") != null
                    && rk.GetValue("Extension").ToString().ToLower() == extension)
                {
                    result = ct;
                    break;
                }
            }
            return result;

        }


        /// <summary>
        /// Builds one form field as five arrays: the boundary line, a UTF-8 text content type, the
        /// disposition with the field name and a blank line, the value, then a closing CRLF.
        /// Headers go through ASCII, where non-ASCII characters in a field name become question
        /// marks; the value is UTF-8.
        /// </summary>
        public List<byte[]> AddNameValue(string boundry, string name, string value)
        {
            ASCIIEncoding ascii = new ASCIIEncoding();
            UTF8Encoding utf = new UTF8Encoding();
            List<byte[]> byteList = new List<byte[]>();
            byteList.Add(ascii.GetBytes("--" + boundry + "\r\n"));
            byteList.Add(ascii.GetBytes("Content-Type: text/plain; charset=\"utf-8\"\r\n"));
            byteList.Add(ascii.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n", name)));
            byteList.Add(utf.GetBytes(value));
            byteList.Add(ascii.GetBytes("\r\n"));

            return byteList;
        }

        /// <summary>
        /// Builds a one-line summary from the exception type name, any public ErrorCode or HResult
        /// property values, the first stack frame that names a source file and line, and the entry
        /// assembly version formatted by versionFormat.
        /// </summary>
        private string GetExceptionDescription(Exception ex, string versionFormat)
        {
            if (ex == null) { throw new ArgumentNullException("ex"); }
            if (versionFormat == null || versionFormat.Length == 0) { throw new ArgumentNullException("versionFormat"); }

            System.Text.StringBuilder description = new System.Text.StringBuilder();

            // Exception type
            description.Append(ex.GetType().Name);

            // Add property values for exceptions that contain addional property values (ErrorCode, HResult, SocketErrorCode, etc)
            System.Text.RegularExpressions.Regex reProperty = new System.Text.RegularExpressions.Regex(@"^(ErrorCode|HResult)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            foreach (System.Reflection.PropertyInfo pi in ex.GetType().GetProperties())
            {
                // A property is used only when its name matches exactly (ignoring case), it is
                // readable and it is not an indexer. A value whose ToString merely returns its
                // type's full name is skipped, since it adds nothing.
                if (reProperty.Match(pi.Name).Success && pi.CanRead && pi.GetIndexParameters().Length == 0)
                {
                    object value = pi.GetValue(ex, new object[0]);
                    if (value != null)
                    {
                        string valueString = value.ToString();
                        if (valueString != value.GetType().FullName)
                        {
                            description.AppendFormat(" {0}={1}", pi.Name, valueString);
                        }
                    }
                }
            }

            bool isMethodAppended = false;

            // Attempt to identify the first line of the stack trace that hits the &*^&** code
            System.Text.RegularExpressions.Regex reNonNativeMethodCall = new System.Text.RegularExpressions.Regex(@"at\s+.+\.(?<methodname>[^)]+)\(.*\)\s+in\s+.+\\(?<filename>[^:\\]+):line\s+(?<linenumber>[0-9]+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (ex.StackTrace != null)
            {
                string[] traceLines = ex.StackTrace.Split('\n', '\r');
                foreach (string traceLine in traceLines)
                {
                    System.Text.RegularExpressions.Match m = reNonNativeMethodCall.Match(traceLine);
                    if (m.Success)
                    {
                        description.AppendFormat(" ({0}:{1}:{2})", m.Groups["filename"].Value, m.Groups["methodname"].Value, m.Groups["linenumber"].Value);
                        isMethodAppended = true;
                        break;
                    }
                }
            }

            // attempt to identify the first line of the stack trace that is contained your domain and doesn't begin with System.*
            if (!isMethodAppended)
            {
                // Fallback when no frame has file and line information: the first frame whose full
                // method name does not start with System. (in any case) is appended, e.g. "
                // (App.Worker.Run)".
                System.Text.RegularExpressions.Regex reNativeMethodCall = new System.Text.RegularExpressions.Regex(@"at\s+(?<methodname>[^(]+)\(.*\)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (ex.StackTrace != null)
                {
                    string[] traceLines = ex.StackTrace.Split('\n', '\r');
                    foreach (string traceLine in traceLines)
                    {
                        System.Text.RegularExpressions.Match m = reNativeMethodCall.Match(traceLine);
                        if (m.Success && !m.Groups["methodname"].Value.ToUpper().StartsWith("SYSTEM."))
                        {
                            description.AppendFormat(" ({0})", m.Groups["methodname"].Value);
                            isMethodAppended = true;
                            break;
                        }
                    }
                }
            }

            // The executing application is identified through the assembly that called Main
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
            if (assembly != null)
            {
                System.Reflection.AssemblyName assemblyName = assembly.GetName();
                if (assemblyName != null && assemblyName.Version != null)
                {
                    string appVersion = string.Format(versionFormat, assemblyName.Version.Major, assemblyName.Version.Minor, assemblyName.Version.Build, assemblyName.Version.Revision);
                    description.AppendFormat(" V{0}", appVersion);
                }
            }

            return description.ToString();
        }

    }
}

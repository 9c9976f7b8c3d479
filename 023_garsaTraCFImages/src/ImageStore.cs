/*
 * Holds the names of the image files embedded in this assembly and loads any of them as an imaging
 * IImage on demand. Callers pass one of the name constants, plus a flag choosing the transparent
 * or opaque copy, to FetchImage. FetchImage builds the manifest resource name, opens that resource
 * stream and has an imaging factory decode it. The class keeps no state between calls, so calls
 * can come in any order.
 */
using System.Diagnostics;
using System.Reflection;
using OpenNETCF.Drawing.Imaging;
using OpenNETCF.Runtime.InteropServices.ComTypes;

namespace garsaTra.CF.Images
{
  /// <summary>
  /// Repository of images.
  /// </summary>
  public static class ImageStore
  {
    /// <summary>
    /// Clock-in/out button images come in one set per language (English, Spanish, French), each
    /// with Go and Stop in Normal and Pressed states. FetchImage takes only a name, so the caller
    /// chooses the language by choosing the constant. The dotted "ClockInOut." prefix becomes one
    /// more segment of the resource name, so these files sit one folder deeper.
    /// </summary>
    public const string ImageGoNormalEnglish = "ClockInOut.GoNormalEnglish.png";
    public const string ImageGoPressedEnglish = "ClockInOut.GoPressedEnglish.png";
    public const string ImageStopNormalEnglish = "ClockInOut.StopNormalEnglish.png";
    public const string ImageStopPressedEnglish = "ClockInOut.StopPressedEnglish.png";

    public const string ImageGoNormalSpanish = "ClockInOut.GoNormalSpanish.png";
    public const string ImageGoPressedSpanish = "ClockInOut.GoPressedSpanish.png";
    public const string ImageStopNormalSpanish = "ClockInOut.StopNormalSpanish.png";
    public const string ImageStopPressedSpanish = "ClockInOut.StopPressedSpanish.png";

    public const string ImageGoNormalFrench = "ClockInOut.GoNormalFrench.png";
    public const string ImageGoPressedFrench = "ClockInOut.GoPressedFrench.png";
    public const string ImageStopNormalFrench = "ClockInOut.StopNormalFrench.png";
    public const string ImageStopPressedFrench = "ClockInOut.StopPressedFrench.png";

    /// <summary>
    /// Bluetooth and infrared send and receive images, each in 1, 2 and 3 bar steps. They are named
    /// without a prefix, so they sit directly under the Transparent or Opaque folder.
    /// </summary>
    public const string ImageBTReceive1Bar = "BTReceive1Bar.png";
    public const string ImageBTReceive2Bar = "BTReceive2Bar.png";
    public const string ImageBTReceive3Bar = "BTReceive3Bar.png";
    public const string ImageBTSend1Bar = "BTSend1Bar.png";
    public const string ImageBTSend2Bar = "BTSend2Bar.png";
    public const string ImageBTSend3Bar = "BTSend3Bar.png";
    public const string ImageIRReceive1Bar = "IRReceive1Bar.png";
    public const string ImageIRReceive2Bar = "IRReceive2Bar.png";
    public const string ImageIRReceive3Bar = "IRReceive3Bar.png";
    public const string ImageIRSend1Bar = "IRSend1Bar.png";
    public const string ImageIRSend2Bar = "IRSend2Bar.png";
    public const string ImageIRSend3Bar = "IRSend3Bar.png";

    public const string ImageCommSuccess = "CommSuccess.png";
    public const string ImageDevice = "Device.png";
    public const string ImageError = "Error.png";
    public const string ImageEmployee = "Employee.png";
    public const string ImageCrew = "Crew.png";
    public const string ImageActivity = "Activity.png";
    public const string ImageActivityGroup = "ActivityGroup.png";
    public const string ImageJobsite = "Jobsite.png";
    public const string ImageJobsiteGroup = "JobsiteGroup.png";
    public const string ImageEquipment = "Equipment.png";
    public const string ImageEquipmentGroup = "EquipmentGroup.png";

    /// <summary>
    /// General icons with no folder prefix. Paired names such as In/InSent and
    /// SessionSent/SessionUnsent are separate files, and each must be embedded under its exact
    /// name.
    /// </summary>
    public const string ImageCheckmarkOff = "CheckmarkOff.png";
    public const string ImageCheckmarkOn = "CheckmarkOn.png";
    public const string ImageCalendar = "Calendar.png";
    public const string ImageCancel = "Cancel.png";
    public const string ImageCheckCircleGreen = "CheckCircleGreen.png";
    public const string ImageCheckCircleRed = "CheckCircleRed.png";
    public const string ImageClockFor = "ClockFor.png";
    public const string ImageFieldNote = "FieldNote.png";
    public const string ImageFieldNoteSent = "FieldNoteSent.png";
    public const string ImageFind = "Find.png";
    public const string ImageIn = "In.png";
    public const string ImageInSent = "InSent.png";
    public const string ImageMaskIcon = "MaskIcon.png";
    public const string ImageOut = "Out.png";
    public const string ImageOutSent = "OutSent.png";
    public const string ImagePocketClock = "PocketClock.png";
    public const string ImageStopwatch = "Stopwatch.png";
    public const string ImageSync = "Sync.png";
    public const string ImageWarning = "Warning.png";
    public const string ImageWormie = "Wormie.png";
    public const string ImageDownload = "Download.png";
    public const string ImageFlag = "Flag.png";
    public const string ImageHelp = "Help.png";
    public const string ImageRalsaTix = "RalsaTix.png";
    public const string ImageSessionSent = "SessionSent.png";
    public const string ImageSessionUnsent = "SessionUnsent.png";

    public const string ImageKeytabPair = "KeytabPair.png";

    public const string ImageAdd = "Add.png";

    public const string ImageView = "View.png";

    public const string ImageCircleGreen = "CircleGreen.png";
    public const string ImageCircleYellow = "CircleYellow.png";
    public const string ImageCircleRed = "CircleRed.png";

    public const string ImageFixYes = "FixYes.png";
    public const string ImageFixNo = "FixNo.png";

    public const string ImageConnPegasus = "ConnPegasus.png";
    public const string ImageConnExisting = "ConnExisting.png";
    public const string ImageConnSdio = "ConnSdio.png";

    /// <summary>
    /// JobClock images; the "JobClock." prefix places them in their own subfolder of the resource
    /// path.
    /// </summary>
    public const string ImageJobClockClockGo = "JobClock.ClockGo.png";
    public const string ImageJobClockBattery = "JobClock.Battery.png";
    public const string ImageJobClockClean = "JobClock.Clean.png";
    public const string ImageJobClockIdentify = "JobClock.Identify.png";
    public const string ImageJobClockLightBoth = "JobClock.LightBoth.png";
    public const string ImageJobClockLightGreen = "JobClock.LightGreen.png";
    public const string ImageJobClockLightRed = "JobClock.LightRed.png";
    public const string ImageJobClockLightNone = "JobClock.LightNone.png";
    public const string ImageJobClockLights = "JobClock.Lights.png";
    public const string ImageJobClockMove = "JobClock.Move.png";
    public const string ImageJobClockCollect = "JobClock.Collect.png";
    public const string ImageJobClockEx = "JobClock.JobClockEx.png";
    public const string ImageJobClockExBlue = "JobClock.JobClockExBlue.png";

    /// <summary>
    /// Keypad images: normal and pressed button faces, digits D0 to D9, and DX and DArrow, all
    /// under the "Keypad." subfolder.
    /// </summary>
    public const string ImageKeypadButtonNormal = "Keypad.ButtonNormal.png";
    public const string ImageKeypadButtonPressed = "Keypad.ButtonPressed.png";
    public const string ImageKeypadD0 = "Keypad.D0.png";
    public const string ImageKeypadD1 = "Keypad.D1.png";
    public const string ImageKeypadD2 = "Keypad.D2.png";
    public const string ImageKeypadD3 = "Keypad.D3.png";
    public const string ImageKeypadD4 = "Keypad.D4.png";
    public const string ImageKeypadD5 = "Keypad.D5.png";
    public const string ImageKeypadD6 = "Keypad.D6.png";
    public const string ImageKeypadD7 = "Keypad.D7.png";
    public const string ImageKeypadD8 = "Keypad.D8.png";
    public const string ImageKeypadD9 = "Keypad.D9.png";
    public const string ImageKeypadDX = "Keypad.DX.png";
    public const string ImageKeypadDArrow = "Keypad.DArrow.png";

    /// <summary>
    /// Four numbered Wait images under the "Wait." subfolder.
    /// </summary>
    public const string ImageWait1 = "Wait.Wait1.png";
    public const string ImageWait2 = "Wait.Wait2.png";
    public const string ImageWait3 = "Wait.Wait3.png";
    public const string ImageWait4 = "Wait.Wait4.png";

    /// <summary>
    /// Get an image.
    /// </summary>
    /// <param name="imageFile">The desired image file.</param>
    /// <param name="alphaEnabled">Alpha channel support</param>
    /// <returns>The desired image.</returns>
    public static IImage FetchImage(string imageFile, bool alphaEnabled)
    {
      // GetExecutingAssembly returns the assembly that contains this class, not the caller's. The
      // images must therefore be embedded here, whichever assembly calls FetchImage.
      Assembly a = Assembly.GetExecutingAssembly();
      // alphaEnabled only selects the folder, so a name works for both flag values only if the
      // file is embedded under both Transparent and Opaque.
      string folder = alphaEnabled ? "Transparent" : "Opaque";
      // The full manifest name is the default namespace, the Resource folder, the Transparent or
      // Opaque folder and the file name, joined by dots. For example, ImageGoNormalEnglish with
      // alphaEnabled true gives
      // "garsaTra.CF.Images.Resource.Transparent.ClockInOut.GoNormalEnglish.png". The lookup is
      // case-sensitive, so every constant must match its embedded file exactly.
      string location = string.Format("garsaTra.CF.Images.Resource.{0}.{1}", folder, imageFile);
      // A new imaging factory is created on every call, and nothing is cached. Fetching the same
      // image twice decodes the resource twice and returns two separate IImage objects.
      IImagingFactory f = new ImagingFactoryClass();
      IImage img;
      // GetManifestResourceStream returns null when no resource has the built name, so a
      // misspelled constant or a file missing from the chosen folder shows up here. The resource
      // stream is wrapped in StreamOnFile so the factory can read it, and the decoded image comes
      // back through the out parameter.
      f.CreateImageFromStream(new StreamOnFile(a.GetManifestResourceStream(location)), out img);
      // The returned image is whatever the factory produced from the stream. No check is made on
      // it before it goes back to the caller.
      return img;
    }
  }
}

/*
 * Holds the program's user preferences in memory, resets them to defaults, and writes them to the
 * executable's configuration file as appSettings key/value pairs. The constructor stores the
 * program name, creates an empty recent-modules list and calls SetDefaults, so every preference
 * has a value before anything reads it. The properties are plain get/set wrappers with no
 * validation. SaveSettings clears appSettings, adds one entry per preference plus up to MaxHistory
 * recent modules, rebuilds four cached brushes from the current colours and saves. Dispose
 * releases the cached brushes; this class creates none of them before SaveSettings runs.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace PEBrowse64
{
	//===================================================================
	// Program settings
	//===================================================================
	public class Settings:IDisposable
	{
		private string ProgramNameM;
		/// <summary>
		/// Entries are stored as plain objects; SaveSettings casts each one to string, so a
		/// non-string entry makes it throw InvalidCastException.
		/// </summary>
		private ArrayList RecentModulesListM;

		private bool MainWindowMaximizedM;
		private int MainSplitterSplitPositionM;
		private int MainFormSizeWidthM, MainFormSizeHeightM;
		private int DisassemblyFormSizeWidthM, DisassemblyFormSizeHeightM;
		private int DetailFormSizeWidthM, DetailFormSizeHeightM;
		private int MemoryFormSizeWidthM, MemoryFormSizeHeightM;
		private int FunctionsFormSizeWidthM, FunctionsFormSizeHeightM;
		private int ClassesFormSizeWidthM, ClassesFormSizeHeightM;
		private int ILDisassemblyFormSizeWidthM, ILDisassemblyFormSizeHeightM;
		private int ScratchPadFormSizeWidthM, ScratchPadFormSizeHeightM;

		private bool UseRVAsM;
		private UInt32 SortSymbolsByM;
		private bool DisplayUndecoratedNameM;
		private string DisplayFontNameM;
		private float DisplayFontSizeM;
		private int MaxHistoryM;
		private bool DisplayObjCodeM;
		private bool UseUppercaseM;
		private bool EmbedSymbolsM;
		private bool RecursiveAnalysisM;
		private int MaxInstructionsM;
		private int MaxDisassemblyToolTipCountM;
		private int DisassemblySplitterDistanceM;
		/// <summary>
		/// Colours are kept as Color values and written to the configuration as signed ARGB
		/// integers.
		/// </summary>
		private Color CallColorM;
		private Color JumpColorM;
		private Color ReturnColorM;
		private Color NonCodeColorM;
		private Color HighlightRegisterColorM;
		private Color HighlightJumpTargetColorM;
		private UInt32 MaxMemoryDumpM;

		// Caching user preferences
		public SolidBrush CachedCallColorBrush;
		public SolidBrush CachedJumpColorBrush;
		public SolidBrush CachedReturnColorBrush;
		public SolidBrush CachedNonCodeColorBrush;
		/// <summary>
		/// No code in this class creates this brush; Dispose releases it only if other code has
		/// assigned one.
		/// </summary>
		public SolidBrush CachedDefaultColorBrush;

		/// <summary>
		/// The list is created before SetDefaults runs; SetDefaults never touches the list, so
		/// calling it again later keeps the module history.
		/// </summary>
		public Settings( string MainProgramName )
		{
			ProgramName = MainProgramName;
			RecentModulesList = new ArrayList();

			// Set default values for user preferences
			SetDefaults();
		}
		/// <summary>
		/// Brushes are released only when disposing is true, and the null checks cover brushes that
		/// were never created. The fields are not reset to null afterwards, so a second Dispose
		/// call reaches the same brush objects again.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if ( disposing )
			{
				if ( CachedCallColorBrush != null ) CachedCallColorBrush.Dispose();
				if ( CachedJumpColorBrush != null ) CachedJumpColorBrush.Dispose();
				if ( CachedReturnColorBrush != null ) CachedReturnColorBrush.Dispose();
				if ( CachedNonCodeColorBrush != null ) CachedNonCodeColorBrush.Dispose();
				if ( CachedDefaultColorBrush != null ) CachedDefaultColorBrush.Dispose();
			}
		}
		public void Dispose()
		{
			Dispose( true );
			// No finalizer is declared in this class, so suppressing finalization matters only for
			// a subclass that declares one.
			GC.SuppressFinalize( this );
		}
		//---------------------------------------

		public void SetDefaults()
		{
			// Main parameters
			MainWindowMaximized = false;
			// Main window defaults: splitter at 120 and a 508 by 424 form; every secondary window
			// below starts at 300 by 300.
			MainSplitterSplitPosition = 120;
			MainFormSizeWidth = 508;
			MainFormSizeHeight = 424;

			// Secondary windows
			DisassemblyFormSizeWidth = 300;
			DisassemblyFormSizeHeight = 300;
			DetailFormSizeWidth = 300;
			DetailFormSizeHeight = 300;
			MemoryFormSizeWidth = 300;
			MemoryFormSizeHeight = 300;
			FunctionsFormSizeWidth = 300;
			FunctionsFormSizeHeight = 300;
			ClassesFormSizeWidth = 300;
			ClassesFormSizeHeight = 300;
			ILDisassemblyFormSizeWidth = 300;
			ILDisassemblyFormSizeHeight = 300;
			ScratchPadFormSizeWidth = 300;
			ScratchPadFormSizeHeight = 300;

			// Settings
			UseRVAs = true;
			DisplayFontName = "Courier New";
			DisplayFontSize = 8.25f;
			SortSymbolsBy = 0;
			DisplayUndecoratedName = true;
			// MaxHistory caps how many recent modules SaveSettings writes; with 4, a six-entry
			// list is saved as RecentModule0 through RecentModule3.
			MaxHistory = 4;
			DisplayObjCode = true;
			UseUppercase = true;
			EmbedSymbols = true;
			RecursiveAnalysis = true;
			MaxInstructions = 150;
			MaxDisassemblyToolTipCount = 20;
			DisassemblySplitterDistance = 50;
			MaxMemoryDump = 256;
			CallColor = Color.Blue;
			JumpColor = Color.Green;
			ReturnColor = Color.Red;
			NonCodeColor = Color.Brown;
			HighlightRegisterColor = Color.Gray;
			// Both highlight colours start as the same gray; SaveSettings stores them but builds
			// no brush for them.
			HighlightJumpTargetColor = Color.Gray;
		}
		//---------------------------------------

		public string ProgramName
		{
			set
			{
				ProgramNameM = value;
			}
			get
			{
				return ProgramNameM;
			}
		}
		//---------------------------------------

		// Keep a history of modules on disk
		public ArrayList RecentModulesList
		{
			set
			{
				RecentModulesListM = value;
			}
			get
			{
				return RecentModulesListM;
			}
		}

		// Main program window settings
		public bool MainWindowMaximized
		{
			set
			{
				MainWindowMaximizedM = value;
			}
			get
			{
				return MainWindowMaximizedM;
			}
		}
		public int MainSplitterSplitPosition
		{
			set
			{
				MainSplitterSplitPositionM = value;
			}
			get
			{
				return MainSplitterSplitPositionM;
			}
		}
		public int MainFormSizeWidth
		{
			set
			{
				MainFormSizeWidthM = value;
			}
			get
			{
				return MainFormSizeWidthM;
			}
		}
		public int MainFormSizeHeight
		{
			set
			{
				MainFormSizeHeightM = value;
			}
			get
			{
				return MainFormSizeHeightM;
			}
		}

		// Disassembly window settings
		public int DisassemblyFormSizeWidth
		{
			set
			{
				DisassemblyFormSizeWidthM = value;
			}
			get
			{
				return DisassemblyFormSizeWidthM;
			}
		}
		public int DisassemblyFormSizeHeight
		{
			set
			{
				DisassemblyFormSizeHeightM = value;
			}
			get
			{
				return DisassemblyFormSizeHeightM;
			}
		}

		// Detail window settings
		public int DetailFormSizeWidth
		{
			set
			{
				DetailFormSizeWidthM = value;
			}
			get
			{
				return DetailFormSizeWidthM;
			}
		}
		public int DetailFormSizeHeight
		{
			set
			{
				DetailFormSizeHeightM = value;
			}
			get
			{
				return DetailFormSizeHeightM;
			}
		}

		// Memory window settings
		public int MemoryFormSizeWidth
		{
			set
			{
				MemoryFormSizeWidthM = value;
			}
			get
			{
				return MemoryFormSizeWidthM;
			}
		}
		public int MemoryFormSizeHeight
		{
			set
			{
				MemoryFormSizeHeightM = value;
			}
			get
			{
				return MemoryFormSizeHeightM;
			}
		}

		// Functions window settings
		public int FunctionsFormSizeWidth
		{
			set
			{
				FunctionsFormSizeWidthM = value;
			}
			get
			{
				return FunctionsFormSizeWidthM;
			}
		}
		public int FunctionsFormSizeHeight
		{
			set
			{
				FunctionsFormSizeHeightM = value;
			}
			get
			{
				return FunctionsFormSizeHeightM;
			}
		}

		// Classes window settings
		public int ClassesFormSizeWidth
		{
			set
			{
				ClassesFormSizeWidthM = value;
			}
			get
			{
				return ClassesFormSizeWidthM;
			}
		}
		public int ClassesFormSizeHeight
		{
			set
			{
				ClassesFormSizeHeightM = value;
			}
			get
			{
				return ClassesFormSizeHeightM;
			}
		}

		// ILDisassembly window settings
		public int ILDisassemblyFormSizeWidth
		{
			set
			{
				ILDisassemblyFormSizeWidthM = value;
			}
			get
			{
				return ILDisassemblyFormSizeWidthM;
			}
		}
		public int ILDisassemblyFormSizeHeight
		{
			set
			{
				ILDisassemblyFormSizeHeightM = value;
			}
			get
			{
				return ILDisassemblyFormSizeHeightM;
			}
		}

		// ScratchPad window settings
		public int ScratchPadFormSizeWidth
		{
			set
			{
				ScratchPadFormSizeWidthM = value;
			}
			get
			{
				return ScratchPadFormSizeWidthM;
			}
		}
		public int ScratchPadFormSizeHeight
		{
			set
			{
				ScratchPadFormSizeHeightM = value;
			}
			get
			{
				return ScratchPadFormSizeHeightM;
			}
		}

		// General program settings
		public bool UseRVAs
		{
			set
			{
				UseRVAsM = value;
			}
			get
			{
				return UseRVAsM;
			}
		}
		/// <summary>
		/// Stored and written as an unsigned number; the default is 0, and nothing here limits the
		/// range.
		/// </summary>
		public uint SortSymbolsBy
		{
			set
			{
				SortSymbolsByM = value;
			}
			get
			{
				return SortSymbolsByM;
			}
		}
		public bool DisplayUndecoratedName
		{
			set
			{
				DisplayUndecoratedNameM = value;
			}
			get
			{
				return DisplayUndecoratedNameM;
			}
		}
		/// <summary>
		/// Written to the configuration exactly as given, with no check that the font exists.
		/// </summary>
		public string DisplayFontName
		{
			set
			{
				DisplayFontNameM = value;
			}
			get
			{
				return DisplayFontNameM;
			}
		}
		public float DisplayFontSize
		{
			set
			{
				DisplayFontSizeM = value;
			}
			get
			{
				return DisplayFontSizeM;
			}
		}
		/// <summary>
		/// No range check; see SaveSettings for what zero or a negative value does to the
		/// recent-module count.
		/// </summary>
		public int MaxHistory
		{
			set
			{
				MaxHistoryM = value;
			}
			get
			{
				return MaxHistoryM;
			}
		}
		public bool DisplayObjCode
		{
			set
			{
				DisplayObjCodeM = value;
			}
			get
			{
				return DisplayObjCodeM;
			}
		}
		public bool UseUppercase
		{
			set
			{
				UseUppercaseM = value;
			}
			get
			{
				return UseUppercaseM;
			}
		}
		public bool EmbedSymbols
		{
			set
			{
				EmbedSymbolsM = value;
			}
			get
			{
				return EmbedSymbolsM;
			}
		}
		public bool RecursiveAnalysis
		{
			set
			{
				RecursiveAnalysisM = value;
			}
			get
			{
				return RecursiveAnalysisM;
			}
		}
		public int MaxInstructions
		{
			set
			{
				MaxInstructionsM = value;
			}
			get
			{
				return MaxInstructionsM;
			}
		}
		public int MaxDisassemblyToolTipCount
		{
			set
			{
				MaxDisassemblyToolTipCountM = value;
			}
			get
			{
				return MaxDisassemblyToolTipCountM;
			}
		}
		public int DisassemblySplitterDistance
		{
			set
			{
				DisassemblySplitterDistanceM = value;
			}
			get
			{
				return DisassemblySplitterDistanceM;
			}
		}

		// Colors
		public Color CallColor
		{
			set
			{
				CallColorM = value;
			}
			get
			{
				return CallColorM;
			}
		}
		public Color JumpColor
		{
			set
			{
				JumpColorM = value;
			}
			get
			{
				return JumpColorM;
			}
		}
		public Color ReturnColor
		{
			set
			{
				ReturnColorM = value;
			}
			get
			{
				return ReturnColorM;
			}
		}
		public Color NonCodeColor
		{
			set
			{
				NonCodeColorM = value;
			}
			get
			{
				return NonCodeColorM;
			}
		}
		public Color HighlightRegisterColor
		{
			set
			{
				HighlightRegisterColorM = value;
			}
			get
			{
				return HighlightRegisterColorM;
			}
		}
		public Color HighlightJumpTargetColor
		{
			set
			{
				HighlightJumpTargetColorM = value;
			}
			get
			{
				return HighlightJumpTargetColorM;
			}
		}

		/// <summary>
		/// Unsigned, so it cannot go negative; the default is 256 and nothing here caps it.
		/// </summary>
		public UInt32 MaxMemoryDump
		{
			set
			{
				MaxMemoryDumpM = value;
			}
			get
			{
				return MaxMemoryDumpM;
			}
		}

		//---------------------------------------
		// Save user preferences
		//---------------------------------------
		public void SaveSettings()
		{
			// Runs in order: privilege check, clear appSettings, add every preference, rebuild
			// brushes, write the file. An early return in the check skips all the later steps.
			Process currentProcess = null;
			WindowsIdentity currentIdentity = null;
			WindowsPrincipal currentPrincipal = null;
			Configuration config = null;
			IEnumerator recentModuleEnumerator = null;
			string recentModule = null;

			//-------
			currentProcess = Process.GetCurrentProcess();
			// The current process and Windows identity are needed only for the check below and are
			// released in the finally block whichever way it exits.
			currentIdentity = WindowsIdentity.GetCurrent();
			currentPrincipal = new WindowsPrincipal( currentIdentity );

			try
			{
				// Warn the user if the program was installed to Program Files, but the user is not an administrator.
				if (!currentPrincipal.IsInRole( "Administrators" ) )
				{
					// This is a substring test, so any main module path that contains the Program
					// Files folder path counts; where the system has no such folder, none does.
					// Returning here writes nothing and also skips rebuilding the cached brushes.
					string ProgramFilesFolder = Environment.GetFolderPath( Environment.SpecialFolder.ProgramFiles );
					if ( ProgramFilesFolder.Length > 0 && currentProcess.MainModule.FileName.IndexOf( ProgramFilesFolder ) >= 0 )
					{
						string MsgText;
						string MsgTitle;

						MsgText = "You will not be able to save any updates made to PEBrowse64's configuration.\nTry again with elevated privileges or reinstall to a different location.";
						MsgTitle = "Warning";
						MessageBox.Show( MsgText, MsgTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning );
						return;
					}
				}
			}
			finally
			{
				// The process and the identity hold native handles
				currentIdentity.Dispose();
				currentProcess.Dispose();
			}
			//-------

			config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			// Clearing removes every appSettings entry, including keys not re-added below, so the
			// saved section holds only what this method writes. Each Add below therefore creates a
			// new key.
			config.AppSettings.Settings.Clear();

			//-------
			if ( RecentModulesList.Count > 0 )
			{
				int count;
				count = 0;

				recentModuleEnumerator = RecentModulesList.GetEnumerator();
				while ( recentModuleEnumerator.MoveNext() == true )
				{
					recentModule = (string)recentModuleEnumerator.Current;
					// Keys are numbered from 0 in list order: RecentModule0, RecentModule1, and so
					// on.
					config.AppSettings.Settings.Add( "RecentModule" + count.ToString(), recentModule );

					count ++;

					// The count is compared after it is incremented, so a MaxHistory of 0 or less
					// never matches and every entry gets written. For example, with MaxHistory 0
					// and three modules, count goes 1, 2, 3, and all three keys are saved.
					if ( count == MaxHistory ) break;
				}
			}

			// Booleans are written as the literal strings "True" and "False".
			if ( MainWindowMaximized == true ) config.AppSettings.Settings.Add( "MainWindowMaximized", "True" );
			else config.AppSettings.Settings.Add( "MainWindowMaximized", "False" );

			config.AppSettings.Settings.Add( "MainSplitterSplitPosition", MainSplitterSplitPosition.ToString() );

			config.AppSettings.Settings.Add( "MainFormSizeWidth", MainFormSizeWidth.ToString() );
			config.AppSettings.Settings.Add( "MainFormSizeHeight", MainFormSizeHeight.ToString() );

			config.AppSettings.Settings.Add( "DisassemblyFormSizeWidth", DisassemblyFormSizeWidth.ToString() );
			config.AppSettings.Settings.Add( "DisassemblyFormSizeHeight", DisassemblyFormSizeHeight.ToString() );

			config.AppSettings.Settings.Add( "DetailFormSizeWidth", DetailFormSizeWidth.ToString() );
			config.AppSettings.Settings.Add( "DetailFormSizeHeight", DetailFormSizeHeight.ToString() );

			config.AppSettings.Settings.Add( "MemoryFormSizeWidth", MemoryFormSizeWidth.ToString() );
			config.AppSettings.Settings.Add( "MemoryFormSizeHeight", MemoryFormSizeHeight.ToString() );

			config.AppSettings.Settings.Add( "FunctionsFormSizeWidth", FunctionsFormSizeWidth.ToString() );
			config.AppSettings.Settings.Add( "FunctionsFormSizeHeight", FunctionsFormSizeHeight.ToString() );

			config.AppSettings.Settings.Add( "ClassesFormSizeWidth", ClassesFormSizeWidth.ToString() );
			config.AppSettings.Settings.Add( "ClassesFormSizeHeight", ClassesFormSizeHeight.ToString() );

			config.AppSettings.Settings.Add( "ILDisassemblyFormSizeWidth", ILDisassemblyFormSizeWidth.ToString() );
			config.AppSettings.Settings.Add( "ILDisassemblyFormSizeHeight", ILDisassemblyFormSizeHeight.ToString() );

			config.AppSettings.Settings.Add( "ScratchPadFormSizeWidth", ScratchPadFormSizeWidth.ToString() );
			config.AppSettings.Settings.Add( "ScratchPadFormSizeHeight", ScratchPadFormSizeHeight.ToString() );

			if ( UseRVAs == true ) config.AppSettings.Settings.Add( "UseRVAs", "True" );
			else config.AppSettings.Settings.Add( "UseRVAs", "False" );

			if ( DisplayUndecoratedName == true ) config.AppSettings.Settings.Add( "DisplayUndecoratedName", "True" );
			else config.AppSettings.Settings.Add( "DisplayUndecoratedName", "False" );

			config.AppSettings.Settings.Add( "SortSymbolsBy", SortSymbolsBy.ToString() );
			config.AppSettings.Settings.Add( "DisplayFontName", DisplayFontName );
			// ToString uses the current culture, so 8.25 is written as "8,25" under a culture that
			// uses a decimal comma.
			config.AppSettings.Settings.Add( "DisplayFontSize", DisplayFontSize.ToString() );
			config.AppSettings.Settings.Add( "MaxHistory", MaxHistory.ToString() );

			if ( DisplayObjCode == true ) config.AppSettings.Settings.Add( "DisplayObjCode", "True" );
			else config.AppSettings.Settings.Add( "DisplayObjCode", "False" );

			if ( UseUppercase == true ) config.AppSettings.Settings.Add( "UseUppercase", "True" );
			else config.AppSettings.Settings.Add( "UseUppercase", "False" );

			if ( EmbedSymbols == true ) config.AppSettings.Settings.Add( "EmbedSymbols", "True" );
			else config.AppSettings.Settings.Add( "EmbedSymbols", "False" );

			if ( RecursiveAnalysis == true ) config.AppSettings.Settings.Add( "RecursiveAnalysis", "True" );
			else config.AppSettings.Settings.Add( "RecursiveAnalysis", "False" );

			config.AppSettings.Settings.Add( "MaxInstructions", MaxInstructions.ToString() );
			config.AppSettings.Settings.Add( "MaxDisassemblyToolTipCount", MaxDisassemblyToolTipCount.ToString() );
			// The "D" format writes plain decimal digits, so the default of 50 is saved as "50".
			config.AppSettings.Settings.Add( "DisassemblySplitterDistance", DisassemblySplitterDistance.ToString( "D" ) );

			// ToArgb packs alpha, red, green and blue into one signed int. An opaque colour has
			// 0xFF in the top byte and saves as negative: Color.Blue is 0xFF0000FF, written as
			// "-16776961".
			config.AppSettings.Settings.Add( "CallColor", CallColor.ToArgb().ToString() );
			config.AppSettings.Settings.Add( "JumpColor", JumpColor.ToArgb().ToString() );
			config.AppSettings.Settings.Add( "ReturnColor", ReturnColor.ToArgb().ToString() );
			config.AppSettings.Settings.Add( "NonCodeColor", NonCodeColor.ToArgb().ToString() );
			config.AppSettings.Settings.Add( "HighlightRegisterColor", HighlightRegisterColor.ToArgb().ToString() );
			config.AppSettings.Settings.Add( "HighlightJumpTargetColor", HighlightJumpTargetColor.ToArgb().ToString() );

			// Brushes are rebuilt on every save to match the colours just written, and the ones
			// they replace are disposed. The two highlight colours get no brush here.
			if ( CachedCallColorBrush != null ) CachedCallColorBrush.Dispose();
			if ( CachedJumpColorBrush != null ) CachedJumpColorBrush.Dispose();
			if ( CachedReturnColorBrush != null ) CachedReturnColorBrush.Dispose();
			if ( CachedNonCodeColorBrush != null ) CachedNonCodeColorBrush.Dispose();
			// The new brushes take the colours just written, so drawing code that reads the cached
			// brushes follows the saved preferences.
			CachedCallColorBrush = new SolidBrush( CallColor );
			CachedJumpColorBrush = new SolidBrush( JumpColor );
			CachedReturnColorBrush = new SolidBrush( ReturnColor );
			CachedNonCodeColorBrush = new SolidBrush( NonCodeColor );

			// This entry is added after the brush rebuild, but it is still written to the file by
			// the single Save call below.
			config.AppSettings.Settings.Add( "MaxMemoryDump", MaxMemoryDump.ToString() );

			try
			{
				// Modified mode writes only what changed. Any exception from the write is shown in
				// a message box and swallowed, so callers never see one from this step. Exceptions
				// from earlier in the method still propagate. The section is refreshed once the
				// file holds the new values, so later reads see them.
				config.Save( ConfigurationSaveMode.Modified );
				ConfigurationManager.RefreshSection( "appSettings" );
			}
			catch ( UnauthorizedAccessException UAEx )
			{
				// Both handlers only show the message text. The brushes have already been rebuilt
				// by this point, so after a failed write the in-memory state and the file no
				// longer match.
				System.Windows.Forms.MessageBox.Show( UAEx.Message );
			}
			catch ( Exception ex )
			{
				System.Windows.Forms.MessageBox.Show( ex.Message );
			}
		}
	}
}

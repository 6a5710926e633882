/*
 * Plain data holders with no behaviour beyond cloning. ProjectSettings keeps folders, recent
 * files, fonts and colours as text, external program paths, column widths and a display scale.
 * EntryUpdateInfoBasic carries the working state of an entry being shown or edited.
 * AnalysisFileHeader holds descriptive fields plus byte-array sections, and AnalysisFileOptions
 * holds a test-mode flag and a file name.
 */
using System;

using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
    {
    public class ProjectSettings
        {
        public string SettingsFolder { get; set; }
        public string SettingsFullName { get; set; }
        public string RecentFolder { get; set; }
        public string RecentFile { get; set; }
        public string RecentFolderComp { get; set; }
        public string RecentFileComp { get; set; }
        public string ProjectFolder { get; set; }
        public string FontGeneralAsString { get; set; }
        public string FontListViewAsString { get; set; }

        public string FontGeneralAsStringWpf { get; set; }
        public string FontListViewAsStringWpf { get; set; }

        public string ColorHighlightAsString { get; set; }
        public string ColorFaultyAsString { get; set; }
        public string ColorProgramAsString { get; set; }

        public string ProgramClassic { get; set; }
        public string ProgramViewHTML { get; set; }
        public string ProgramEditHTML { get; set; }
        public string ProgramEditXLSX { get; set; }
        public string ProgramEditScript { get; set; }
        public string ProgramExecutingFolder { get; set; }
        public string MainWindowColumnWidths { get; set; }

        public double DpiScale { get; set; }

        public ProjectSettings()
            {
            // The scale starts at 1.0 so that a new instance does not scale by zero.
            DpiScale = 1.0d;
            }


        public ProjectSettings Clone()
            {
            // MemberwiseClone makes a shallow copy, but every member here is a string or a double,
            // so changing a property on the copy leaves the original alone.
            return (ProjectSettings)this.MemberwiseClone();
            }
        }

    public class EntryUpdateInfoBasic
        {
        /// <summary>
        /// The response, the test and arithmetic collections, and the showing entry are held by
        /// reference, so changes made through this object reach the shared objects.
        /// </summary>
        public Response ResponseActive { get; set; }
        public DefTestCollection Dtc { get; set; }
        public DefArithCollection Dac { get; set; }

        public string DefinitionText { get; set; }
        public string StrNameForEntry { get; set; }
        public string StrNameForFirstTest { get; set; }

        public EntryListInfo EliShowing { get; set; }
        public Entry EntryShowing { get; set; }
        public QuestionEntry QeShowing { get; set; }
        public VariableEntry VeShowing { get; set; }

        public bool DefinitionUndoDone { get; set; }
        public bool UndefinedAsZero { get; set; }
        public bool NewThisEntry { get; set; }
        public bool FilterIsGlobal { get; set; }
        public bool FilterIsEntry { get; set; }
        public bool FilterIsResponse { get; set; }
        public bool ChangedThisEntry { get; set; }
        public bool InEntryShow { get; set; }
        public bool ForbidNewEntries { get; set; }
        public bool ForbidMoveEntries { get; set; }
        }

    public class AnalysisFileHeader
        {
        public string Version { get; set; }
        public string ProjectName { get; set; }
        public string UserCreated { get; set; }
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// The byte arrays are references, so code that copies a header shares its section contents
        /// unless it copies the arrays itself.
        /// </summary>
        public byte[] Key { get; set; }
        public byte[] Options { get; set; }
        public byte[] Questionnaire { get; set; }
        public byte[] DataSet { get; set; }
        }

    public class AnalysisFileOptions
        {
        public bool IsTestMode { get; set; }
        public string StrFileName { get; set; }
        public AnalysisFileOptions() { }
        /// <summary>
        /// StrFileName is left null here.
        /// </summary>
        public AnalysisFileOptions(bool IsTestModeNew)
            {
            IsTestMode = IsTestModeNew;
            }

        /// <summary>
        /// Both fields are a bool and a string, so the shallow copy behaves as an independent one.
        /// </summary>
        public AnalysisFileOptions Clone()
            {
            return (AnalysisFileOptions)this.MemberwiseClone();
            }
        }
    }

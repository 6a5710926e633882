/*
 * Collects a list of information, warning, error and duplicate entries for one occasion, with
 * running counts kept alongside it. Every Add method creates the list on first use, bumps the
 * matching counter when there is one, and stores an EntryLogFault only while the matching Show
 * flag is set, so the counts can exceed the stored entries. StartNewLog resets the list, counters,
 * start time and Show flags, and the constructor goes through it. The nested EntryLogFault holds
 * one read-only entry, and EntryLogFaultSort orders those entries by a named column with Position
 * as the tiebreak.
 */
using System;
using System.Collections.Generic;

namespace VeldaTro.Britenix.Portable.Library
{
    public class EntryLog
    {
        // Keep count of how many of each have been added.
        public Int32 WarningsCount { get; set; }
        public Int32 ErrorsCount { get; set; }
        public Int32 DuplicatesCount { get; set; }
        // Statuses.
        public Boolean ShowInfos { get; set; }
        public Boolean ShowWarnings { get; set; }
        public Boolean ShowErrors { get; set; }
        public Boolean ShowDuplicates { get; set; }

        // Error log handling.
        private List<EntryLogFault> elfc;
        /// <summary>
        /// Set from DateTime.UtcNow by StartNewLog, so it is UTC rather than local time.
        /// </summary>
        private DateTime dtStart;
        private String sOccasion;
        private String sDetails;
        // Record if certain type of warning should be verbatim or  not.
        private WarningsToShow warningSupplemental;
        /// <summary>
        /// Neither of these is cleared by StartNewLog, so values set through AddWarningVerbatim and
        /// AddWarningSupplemental carry over when the same object starts a new log.
        /// </summary>
        private WarningsToShow warningVerbatim;


        // Start a new log.
        public EntryLog(String sOccasionNew, String sDetailsNew)
        {
            // Use start function.
            this.StartNewLog(sOccasionNew, sDetailsNew);       
        }


        // Start a new log.
        public void StartNewLog(String sOccasionNew, String sDetailsNew)
        {
            // Null means no Add method has been called since the log started, which is what
            // HasContents tests.
            this.elfc = null;
            this.WarningsCount = 0;
            this.ErrorsCount = 0;
            this.DuplicatesCount = 0;
            this.dtStart = DateTime.UtcNow;
            this.sOccasion = sOccasionNew;
            this.sDetails = sDetailsNew;

            // Default to all being shown.
            this.ShowInfos = true;
            this.ShowWarnings = true;
            this.ShowErrors = true;
            this.ShowDuplicates = true;
        }


        // Properties.
        public List<EntryLogFault> EntryLogFaults
        {
            get { return this.elfc; }
        }

        public String Occasion
        {
            get { return this.sOccasion; }
        }
        public String Details
        {
            get { return this.sDetails; }
        }
        public DateTime DateTime
        {
            get { return this.dtStart; }
        }
        public Boolean HasContents
        {
            // This turns true as soon as any Add method runs, even one whose entry was filtered
            // out by a Show flag, so it can be true while the list is empty.
            get { return this.elfc != null; }
        }
        public Boolean HasErrors
        {
            get { return this.ErrorsCount > 0; }
        }
        public Boolean HasWarningsOrErrors
        {
            get { return this.WarningsCount > 0 || this.ErrorsCount > 0; }
        }
        public WarningsToShow WarningSupplemental
        {
            get { return this.warningSupplemental; }
        }
        public WarningsToShow WarningVerbatim
        {
            get { return this.warningVerbatim; }
        }


        // Add information to an entry log.
        public void AddInformation(Int32 position, String sItem, String sDetail, String sProblem)
        {
            // Information has no counter, so when ShowInfos is false nothing at all is recorded
            // apart from the list being created.
            Boolean blnProceed = false;

            // To add information.
            if (elfc == null)
            {
                this.elfc = new List<EntryLogFault>();
            }

         

            // See if we ignore this.
            if (this.ShowInfos)
            {
                blnProceed = true;
            }


            // The ShowInfos test only decides whether the entry is stored, after the list has
            // already been created.
            if (blnProceed)      
            {
                // Add the log entry.
                EntryLogFault elf = new EntryLogFault(EntryLogFaultTypes.Information, position, sItem, sDetail, sProblem);
                this.elfc.Add(elf);
            }
        }


        // Add information to an entry log.
        public void AddInformation(String sDetail, String sProblem)
        {
            Boolean blnProceed = false;

            // To add information.
            if (this.elfc == null)
            {
                this.elfc = new List<EntryLogFault>();
            }


            // See if we ignore this.
            if (this.ShowInfos)
            {
                blnProceed = true;
            }


            if (blnProceed)
            {
                // Add the log entry.
                EntryLogFault elf = new EntryLogFault(EntryLogFaultTypes.Information, sDetail, sProblem);
                this.elfc.Add(elf);
            }
        }


        // Add warning.
        public void AddWarning(Int32 position, String sItem, String sDetail, String sProblem)
        {
            // Unlike information, the warning counter below is incremented before the ShowWarnings
            // test, so HasWarningsOrErrors still reports suppressed warnings.
            Boolean blnProceed = false;

            if (this.elfc == null)
            {
                this.elfc = new List<EntryLogFault>();
            }

            // Increment count anyway.
            this.WarningsCount++;

            // See if we ignore this.
            if (this.ShowWarnings)
            {
                blnProceed = true;
            }


            if (blnProceed)
            {
                // Add the log entry.
                EntryLogFault elf = new EntryLogFault(EntryLogFaultTypes.Warning, position, sItem, sDetail, sProblem);
                this.elfc.Add(elf);
            }
        }


        // Add warning.
        public void AddWarning(String sDetail, String sProblem)
        {
            Boolean blnProceed = false;

            if (this.elfc == null)
            {
                this.elfc = new List<EntryLogFault>();
            }

            // Increment count anyway.
            this.WarningsCount++;

            // See if we ignore this.
            if (this.ShowWarnings)
            {
                blnProceed = true;
            }


            if (blnProceed)
            {
                // Add the log entry.
                EntryLogFault elf = new EntryLogFault(EntryLogFaultTypes.Warning, sDetail, sProblem);
                this.elfc.Add(elf);
            }
        }


        // Add supplemental warning informaton.
        public void AddWarningSupplemental(WarningsToShow wts)
        {
            // Overwrites any earlier value rather than accumulating, so only the last call made in
            // a log is kept.
            this.warningSupplemental = wts;
        }

        // Add supplemental warning informaton.
        public void AddWarningVerbatim(WarningsToShow wts)
        {
            this.warningVerbatim = wts;
        }



        // Add error.
        public void AddFault(String sDetail, String sProblem)
        {
            // The error overloads differ only in which EntryLogFault constructor they use, and the
            // ErrorsCount they feed is what HasErrors reads.
            Boolean blnProceed = false;

            if (this.elfc == null)
            {
                this.elfc = new List<EntryLogFault>();
            }

            // Increment count anyway.
            this.ErrorsCount++;

            // See if we ignore this.
            if (this.ShowErrors)
            {
                blnProceed = true;
            }


            if (blnProceed)
            {
                // Add the log entry.
                EntryLogFault elf = new EntryLogFault(EntryLogFaultTypes.Error, sDetail, sProblem);
                this.elfc.Add(elf);
            }
        }


        // Add error.
        public void AddFault(String sDetail, String sProblem, System.Exception eLog)
        {
            Boolean blnProceed = false;

            if (this.elfc == null)
            {
                this.elfc = new List<EntryLogFault>();
            }

            // Increment count anyway.
            this.ErrorsCount++;

            // See if we ignore this.
            if (this.ShowErrors)
            {
                blnProceed = true;
            }


            if (blnProceed)
            {
                // Add the log entry.
                EntryLogFault elf = new EntryLogFault(EntryLogFaultTypes.Error, sDetail, sProblem, eLog);
                this.elfc.Add(elf);
            }
        }

        // Add error.
        public void AddFault(Int32 position, String sItem, String sDetail, String sProblem)
        {
            Boolean blnProceed = false;

            if (this.elfc == null)
            {
                this.elfc = new List<EntryLogFault>();
            }

            // Increment count anyway.
            this.ErrorsCount++;

            // See if we ignore this.
            if (this.ShowErrors)
            {
                blnProceed = true;
            }


            if (blnProceed)
            {
                // Add the log entry.
                EntryLogFault elf = new EntryLogFault(EntryLogFaultTypes.Error, position, sItem, sDetail, sProblem);
                this.elfc.Add(elf);
            }
        }

        // Add error.
        public void AddFault(Int32 position, String sItem, String sDetail, String sProblem, System.Exception eLog)
        {
            Boolean blnProceed = false;

            if (this.elfc == null)
            {
                this.elfc = new List<EntryLogFault>();
            }

            // Increment count anyway.
            this.ErrorsCount++;

            // See if we ignore this.
            if (this.ShowErrors)
            {
                blnProceed = true;
            }


            if (blnProceed)
            {
                // Add the log entry.
                EntryLogFault elf = new EntryLogFault(EntryLogFaultTypes.Error, position, sItem, sDetail, sProblem, eLog);
                this.elfc.Add(elf);
            }
        }


        // Add duplicate.
        public void AddDuplicate(Int32 position, String sItem, String sDetail, String sProblem)
        {
            Boolean blnProceed = false;

            if (this.elfc == null)
            {
                this.elfc = new List<EntryLogFault>();
            }

            // Increment count anyway.
            this.DuplicatesCount++;

            // See if we ignore this.
            if (this.ShowDuplicates)
            {
                blnProceed = true;
            }


            if (blnProceed)
            {
                // Add the log entry.
                EntryLogFault elf = new EntryLogFault(EntryLogFaultTypes.Error, position, sItem, sDetail, sProblem);
                // The entry is stored with the Error fault type, so WhichImage returns 2 for it
                // and sorting on EntryLogImage places it with the errors, while only
                // DuplicatesCount records that it was a duplicate.
                this.elfc.Add(elf);
            }
        }


        /// <summary>
        /// Holds one entry with all fields readonly, so it cannot be changed after construction.
        /// </summary>
        public class EntryLogFault
        {
            private readonly EntryLogFaultTypes elft;
            private readonly Int32 position;
            private readonly String sItem;
            private readonly String sDetail;
            private readonly String sProblem;
            private readonly System.Exception eLog;

            /// <summary>
            /// The constructors without a position leave Position at 0 and Item null, and the
            /// positional ones replace a null Item with an empty string.
            /// </summary>
            public EntryLogFault(EntryLogFaultTypes elftNew, String sDetailNew, String sProblemNew)
            {
                this.elft = elftNew;
                this.sDetail = sDetailNew;
                this.sProblem = sProblemNew;
            }

            public EntryLogFault(EntryLogFaultTypes elftNew, String sDetailNew, String sProblemNew, System.Exception eLogNew)
            {
                this.elft = elftNew;
                this.sDetail = sDetailNew;
                this.sProblem = sProblemNew;
                this.eLog = eLogNew;
            }

            public EntryLogFault(EntryLogFaultTypes elftNew, Int32 positionNew, String sItemNew, String sDetailNew, String sProblemNew)
            {
                this.elft = elftNew;
                this.position = positionNew;
                this.sItem = sItemNew;
                // Normalising null to an empty string here lets the Item sort compare positional
                // entries without special handling for null.
                if (this.sItem == null)
                {
                    this.sItem = "";
                }
                this.sDetail = sDetailNew;
                this.sProblem = sProblemNew;
            }

            public EntryLogFault(EntryLogFaultTypes elftNew, Int32 positionNew, String sItemNew, String sDetailNew, String sProblemNew, System.Exception eLogNew)
            {
                this.elft = elftNew;
                this.position = positionNew;
                this.sItem = sItemNew;
                if (this.sItem == null)
                {
                    this.sItem = "";
                }
                this.sDetail = sDetailNew;
                this.sProblem = sProblemNew;
                this.eLog = eLogNew;
            }


            public EntryLogFaultTypes EntryLogFaultType
            {
                get { return this.elft; }
            }
            public Int32 Position
            {
                get { return this.position; }
            }
            public String Item
            {
                get { return this.sItem; }
            }
            public String Detail
            {
                get { return this.sDetail; }
            }
            public String Problem
            {
                get { return this.sProblem; }
            }
            public System.Exception ExceptionLog
            {
                get { return this.eLog; }
            }
            public String ExceptionText
            {
                // Returns null instead of throwing when no exception was attached, which the
                // ExceptionText sort column relies on.
                get { if (this.eLog == null) { return null; } return this.eLog.Message; }
            }
            public Int32 WhichImage
            {
                get
                {
                    // Maps Information to 0, Warning to 1, and every other type, including Error,
                    // to 2.
                    if (this.elft == EntryLogFaultTypes.Information) { return 0; }
                    if (this.elft == EntryLogFaultTypes.Warning) { return 1; }

                    return 2;
                }
            }
        }

        /// <summary>
        /// The column names tested are fixed strings, and any other name leaves the primary
        /// comparison at 0, so entries end up ordered only by Position.
        /// </summary>
        public class EntryLogFaultSort : IComparer<EntryLogFault>
        {
            private SortOrderPortable direction;
            private string sortColumn;

            public EntryLogFaultSort(String SortColumn, SortOrderPortable Direction)
            {
                this.sortColumn = SortColumn;
                this.direction = Direction;
            }

            #region IComparer<EntryLogFault> Members

            public int Compare(EntryLogFault elfA, EntryLogFault elfB)
            {
                int result = 0;

                if (this.sortColumn == "EntryLogImage")
                {
                    // Casting to Int16 compares the underlying enum values, so the order follows
                    // how EntryLogFaultTypes is numbered, not WhichImage.
                    result = ((Int16)elfA.EntryLogFaultType).CompareTo((Int16)elfB.EntryLogFaultType);
                }
                else if (this.sortColumn == "Item")
                {
                    // Item uses StringMixed while the other text columns use StringSortNull, since
                    // Item is never null for positional entries but the other texts may be.
                    result = StringMixed.DoCompare(elfA.Item, elfB.Item);
                }
                else if (this.sortColumn == "Problem")
                {
                    result = StringSortNull.DoCompare(elfA.Problem, elfB.Problem);
                }
                else if (this.sortColumn == "Detail")
                {
                    result = StringSortNull.DoCompare(elfA.Detail, elfB.Detail);
                }
                else if (this.sortColumn == "ExceptionText")
                {
                    result = StringSortNull.DoCompare(elfA.ExceptionText, elfB.ExceptionText);
                }


                // If same then compare default uniquely.
                if (result == 0)
                {
                    // Equal primary keys fall back to Position, for example two entries with the
                    // same Problem at positions 3 and 7 give -1, so 3 comes first.
                    result = elfA.Position.CompareTo(elfB.Position);
                }

                // Reverse results if sorting descending.
                if (this.direction == SortOrderPortable.Descending) { result = -result; }


                // The descending negation above runs after the tiebreak, so in the example the
                // result becomes 1 and position 7 comes first.
                return result;
            }
            #endregion
        }
    }
}

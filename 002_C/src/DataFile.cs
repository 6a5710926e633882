using System;
using System.Windows;
using System.IO;
using System.Data;
using System.Collections.ObjectModel;

namespace VeldaTro.Britenix.Portable.Library
{
    // ====================================================================
    // Public class DataFileOptions ...
    // ====================================================================

    public class DataFileOptions
    {
        // ----------------------------------------------------------------
        // Other fields ...
        // ----------------------------------------------------------------

        public DataEditChecks Dec { get; set; }
        public bool WillUpdate { get; set; }
        public bool MustBeWhole { get; set; }
        public bool MustNotBePrepared { get; set; }
        public bool ForInputData { get; set; }
        public bool BuildingSampleForCATI { get; set; }
        public bool ForCombine { get; set; }
        public bool IsCleaned { get; set; }
        public bool MayNeedReload { get; set; }
        public string StrReadNamedFile { get; set; }
        public DataNotReferenced Dnr { get; set; }
        // Functions
        /// <summary>
        /// Uses default constructor
        /// </summary>

        public DataFileOptions()
        { }


        /// <summary>
        /// Uses parameterised constructor
        /// </summary>

        /// <param name="decIn"></param>
        /// <param name="WillUpdateIn"></param>
        /// <param name="MustNotBePreparedIn"></param>
        public DataFileOptions(DataEditChecks decIn, bool WillUpdateIn, bool MustNotBePreparedIn)
        {
            // Copy the settings.
            this.Dec = decIn;
            this.WillUpdate = WillUpdateIn;
            // Updating implies MustBeWhole; this constructor starts the two equal.
            this.MustBeWhole = this.WillUpdate;
            this.MustNotBePrepared = MustNotBePreparedIn;
        }
    }





    // ====================================================================
    // Public class DataFileDataList ...
    // ====================================================================

    // Clear, Add, iterate, Count, Contains, Insert, RemoveAt, Remove, IndexOf, this[...], IsReadOnly, CopyTo

    public class DataFileDataList : Collection<Int32>
    {    
       
        // Functions ...
        public DataFileDataList()
        { }

    }


    // ====================================================================
    // Public class DataFileDataCollection ...
    // ====================================================================

    // Usage: Dfd...
    // Clear, Add, iterate, Count, Contains, Insert, RemoveAt, Remove, IndexOf, this[...], IsReadOnly, CopyTo
    public class DataFileDataCollection : Collection<DataFileData>
    {
        
        // Functions ...
        /// <summary>
        /// Clears the current collection, resulting in no loaded data files.
        /// Could fail if data is updating.
        /// </summary>
        /// Required when clean action is being performed.

        public void ClearAll()
        {
            // Each entry is marked dead before removal, so code still holding a reference sees
            // Dead status and no loaded block rather than stale data.
            foreach (DataFileData Dfd in this)
            {
                Dfd.MarkAsDead();
            }
            
            this.Clear();
        }


        /// <summary>
        /// Marks a collection of data files as needing to be reloaded.
        /// </summary>

        /// Valid only if data file is not being updated.
        public void AllNeedReloading()
        {
           
            try
            {
                // Dead entries stay Dead; every other entry becomes Dying whether or not it is in
                // use. Errors are shown to the user and not rethrown.
                for (int i = 0; i < Items.Count; i++)
                {
                    DataFileData Dfd = Items[i];

                    // Mark as dying unless already dead.
                    if (Dfd.drs != DataReadStatus.Dead)
                    {
                        Dfd.drs = DataReadStatus.Dying;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Marks entries whose files have changed as dead.
        /// </summary>

        /// Only valid when data file is not being updated.
        public void ClearDead()
        {
            try
            {
                // An entry whose dtLastWritten is still DateTime.MinValue, as after InitAll,
                // counts as changed for any existing file. Entries are only marked here, never
                // removed from the list.
                for (int i = 0; i < Items.Count; i++)
                {
                    DataFileData Dfd = Items[i];

                    // If data file has been created more recently.
                    if (Dfd.strFullName != null && System.IO.File.Exists(Dfd.strFullName) && System.IO.File.GetLastWriteTime(Dfd.strFullName) > Dfd.dtLastWritten)
                    {
                        // If data file is not being used.
                        if (Dfd.HowManyUpdating <= 0 && Dfd.HowManyViewing <= 0)
                        {
                            // Unused entries are reset at once; MarkAsDead keeps the path.
                            Dfd.MarkAsDead();

                            // If a later entry has the same path, this entry loses its path,
                            // leaving the later entry as the only one under that name.
                            for (int k = this.Items.Count - 1; k > i; k--)
                            {
                                if (this.Items[k].strFullName == Dfd.strFullName)
                                {
                                    Dfd.strFullName = null;
                                }
                            }
                        }
                        else
                        {
                            // Mark it to be removed later.
                            Dfd.drs = DataReadStatus.Dying;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        


        /// <summary>
        /// Marks every unused entry dead, then clears the list only when no entry is in use;
        /// otherwise every entry, dead ones included, stays in the list.
        /// </summary>
        public void EmptyList()
        {
            try
            {
                // Set when some entry is still being viewed or updated, which blocks the clear.
                bool blnClear = false;

                // Go through all the entries.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    DataFileData Dfd = this.Items[i];

                    // If data file is not being used.
                    if (Dfd.HowManyUpdating <= 0 && Dfd.HowManyViewing <= 0)
                    {
                        Dfd.MarkAsDead();
                    }
                    else
                    {
                        // Mark to NOT clear.
                        blnClear = true;
                    }
                }

                // Clear if there are no items being updated.
                if (!blnClear)
                {
                    this.Clear();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }


    // ====================================================================
    // Public class DataFileData ...
    // ====================================================================

    // Usage: Dfd
    public class DataFileData
    {
        // Fields ...
        public DateTime dtLastWritten;

        public DataRecordBlock drb;
        public InputDataFileType Idft;
        public DataReadStatus drs;
        public CSVDataProgress csvdp;
        public RawDataProgress rdp;
        public DataReadProgress drp;
        public DataCheckProgress dcp;
        public DataEditChecks dec;

        public string strFullName;
        public int HowManyViewing;
        public int HowManyUpdating;

        public bool DataHasChangedManual;
        public bool MainWindowSelected;
        public bool CheckZZZ;
        public bool IsLoadingNow;
        // Identifies whether the manual changes to this data set should be included in any HistoryFileAdd.
        public bool NoHistory;

        // Functions ...
        public DataFileData(string strFullNameNew, DataEditChecks decNew)
        {
            // Intialise all data and settings.
            this.InitAll();

            // Copy the details.
            this.strFullName = strFullNameNew;
            // Path and checks are set after InitAll, which would otherwise null them.
            this.dec = decNew;
        }


        /// <summary>
        /// Resets the entry but keeps its path. Dead is set after InitAll because InitAll sets New.
        /// Idft and NoHistory are not reset, so they survive this.
        /// </summary>
        public void MarkAsDead()
        {
            // Store the path.
            string strOld = this.strFullName;

            // Initialise everything.
            this.InitAll();
            
            // Indicate that it's dead.
            this.drs = DataReadStatus.Dead;

            // Restore the path.
            this.strFullName = strOld;
        }


        // Intialise all data and settings.
        private void InitAll()
        {
            // Default to not being read.
            this.drs = DataReadStatus.New;
            this.strFullName = null;
            // ClearProgress leaves dcp at Empty if it was Empty.
            this.ClearProgress();
           
            this.dec = DataEditChecks.None;

            this.HowManyViewing = 0;
            this.HowManyUpdating = 0;

            this.MainWindowSelected = false;
            this.CheckZZZ = false;
            this.IsLoadingNow = false;
            this.DataHasChangedManual = false;

            // MinValue makes ClearDead treat any existing file as newer.
            this.dtLastWritten = DateTime.MinValue;

            // After this drb is always null, so RecordsInData is 0 and IsDataAvailable is false
            // until a block is loaded again.
            if (this.drb != null)
            {
                this.drb.ClearAll();
                this.drb = null;
            }
        }



        // Set all the progress flags to indicate any loaded data is worthless.
        public void ClearProgress()
        {
            this.csvdp = CSVDataProgress.NoData;
            this.rdp = RawDataProgress.NoData;
            this.drp = DataReadProgress.NoData;
            // Empty survives a reset, so an empty file keeps counting as checked for RecordsInData
            // and IsDataAvailable(true).
            if (this.dcp != DataCheckProgress.Empty)
            {
                this.dcp = DataCheckProgress.NoData;
            }
        }


        /// <summary>
        /// Rows are counted only once checking is Ready or Empty; Partial data reports 0 even when
        /// the table holds rows.
        /// </summary>
        public Int64 RecordsInData
        {
            get
            {
                if (this.dcp == DataCheckProgress.Ready || this.dcp == DataCheckProgress.Empty)
                {
                    if (this.drb != null && this.drb.DataTable != null)
                    {
                        return this.drb.DataTable.Rows.Count;
                    }
                }
                
                return 0;
            }
        }

        /// <summary>
        /// Partial data counts as available; Empty counts only with allowEmpty, and only when a
        /// table exists.
        /// </summary>
        public Boolean IsDataAvailable(Boolean allowEmpty)
        {
           // Check we have a file record block...
            if (this.drb == null || this.drb.DataTable == null) return false;

           // And see it's usable...
            if (this.dcp == DataCheckProgress.Ready || this.dcp == DataCheckProgress.Partial || (this.dcp == DataCheckProgress.Empty && allowEmpty)) return true;
            
          return false;
        }

        // It's assumed some valid data is available.
        public bool IsDataPartial()
        {
            // Partial at any of the four stages makes the whole set partial.
            if (csvdp == CSVDataProgress.Partial || rdp == RawDataProgress.Partial || drp == DataReadProgress.Partial || dcp == DataCheckProgress.Partial)
            {
                return true;
            }
            
            return false;
        }


        public UseDataAnswer UseDataNow(Boolean mustBeWhole)
        {
            return UseDataAnswer.YesUse;
        }


        /// <summary>
        /// Fills Idft only while it is Unknown, so a type already set is kept; the sub type is
        /// discarded.
        /// </summary>
        public void GetFileTypeFromSuffix()
        {
           // Work out the input type of the file.
           if (this.Idft == InputDataFileType.Unknown)
           {
               DataReadFileSubType drfst;
               Idft = DataGeneral.GetFileTypeFromName(this.strFullName, out drfst);
           }
        }
    }
}

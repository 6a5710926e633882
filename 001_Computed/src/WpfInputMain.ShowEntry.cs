/*
 * Builds the on-screen control for one entry of the record being keyed, checks whether it fits in
 * the space left, and keeps the navigation buttons and progress bar in step with what is showing.
 * ShowAnEntry finds the entry through its position in the randomized list iwi.IweiListRandomDo and
 * builds its question and instruction text. It creates an InputWindowEntry with a record check
 * from MakeInputRecordCheck, filters and possibly reorders responses through ResponsesToShow, and
 * applies any preselection. It then adds a control chosen by answer type to panelForQuestions. The
 * methods share window state: ShowPicture leaves its results in WpfCPS or WpfCMS for ShowAnEntry
 * to place, and usedHeightSoFar grows with each entry kept until ClearEntryDisplay sets it back to
 * zero for a new page. ShowButtons reads iwi.IweAll, which ShowAnEntry appends to.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using Bitmap = System.Drawing.Bitmap;
using System.Windows.Controls;
using VeldaTro.Britenix.Library;
using VeldaTro.Britenix.Portable.Library;
namespace VeldaTro.Britenix.Program
{
    public partial class WpfInputMain : Window
    {
        #region Display Entry

        /// <summary>
        /// Returns DoNotShow when the entry should be skipped. That happens when there is no window
        /// info, no current record or a negative index, when a non-first question has no responses
        /// left, and when a preselect fills the value without showing it. Returns StopDrawingHere
        /// when a non-first entry failed its layout or overflowed the grid, and Normal otherwise,
        /// including after an exception has been reported.
        /// </summary>
        private InputEntryNeeded ShowAnEntry(int PositionOnScreen, double HeightAvailable,
                                              int indexRandomShowingNow, InputMoveDirection imd)
        {
            // Every return path below sets this back to false, and the catch falls through to the
            // final reset, so the flag only marks the time spent inside this method.
            showingEntry = true;
            try
            {
                // Media controls from the previous entry are dropped, so only what ShowPicture
                // makes for this entry can be added to its media grid below.
                WpfCPS = null;
                WpfCMS = null;
                showingVideo = false;

                bool isShowAllFailed = false;
                string strQuestion = "";
                string strInstruct = "";
                SolidColorBrush sbrInstruct = new SolidColorBrush();

                if (iwi == null || iriCurrent == null || indexRandomShowingNow < 0)
                {
                    showingEntry = false;
                    return InputEntryNeeded.DoNotShow;
                }

                // indexRandomShowingNow is a position in the randomized display order;
                // iwei.IndexEntry maps it back to the entry's index in Pdp.Entries.
                InputWindowEntryInfo iwei = iwi.IweiListRandomDo[indexRandomShowingNow];
                Entry entry = Pdp.Entries[iwei.IndexEntry];

                // get the question - just simple text
                if ((entry.Text != null) && (entry.Text.Contains("[")))
                {
                    // Text containing a bracket goes through carry-forward substitution against
                    // the current record, passed the entry index plus one. Name and substituted
                    // text are then joined by hand because NameAndText would give the
                    // unsubstituted text.
                    string s = irb.CarryForwardText(iriCurrent, iwei.IndexEntry + 1, entry.Text);
                    strQuestion = entry.Name + AllTexts.INF_Separator_NameText + s;
                }
                else
                {
                    strQuestion = entry.NameAndText;
                }

                // get the instructions - could have just simple text or
                // could have colour details.
                if (entry.EntryType == EntryTypes.Question)
                {
                    var qe = (QuestionEntry)entry;
                    if (qe.Instruct != null)
                    {
                        if (!String.IsNullOrEmpty(qe.Instruct.Text))
                        {
                            if ((qe.Instruct.Text.Contains("[")))
                            {
                                // Instruction text gets the same bracket-triggered substitution as
                                // the question text.
                                strInstruct = irb.CarryForwardText(iriCurrent, iwei.IndexEntry + 1, qe.Instruct.Text);
                            }
                            else
                            {
                                strInstruct = qe.Instruct.Text;
                            }
                        }

                        // if we have ARGB details, set them in a solid colour brush to use for instructions.
                        if (qe.Instruct.ARGB != null)
                        {
                            // ARGB is turned into a "#"-prefixed string and parsed by
                            // ColorConverter. A string it cannot parse throws before the entry is
                            // built, so the outer catch reports it and the method returns Normal
                            // without adding anything.
                            string s = "#" + qe.Instruct.ARGB.ToString();
                            sbrInstruct.Color = (Color)ColorConverter.ConvertFromString(s);
                        }
                    }
                }

                // make the entry - get the pointer to the column of data if it is there
                var iwe = new InputWindowEntry
                {
                    Iwo = iwo,
                    Irb = irb,
                    IndexEntry = iwei.IndexEntry,
                    IndexRandomEntry = indexRandomShowingNow,
                    Entry = entry,
                    Irc = MakeInputRecordCheck(indexRandomShowingNow),
                    Imiu = imiuThisRecord,
                    PositionOnScreen = PositionOnScreen,
                    HeightAvailable = HeightAvailable,
                    WidthAvailable = GridForQuestions.ActualWidth,
                    StrQuestion = strQuestion,
                    StrInstruct = strInstruct,
                    SbrInstruct = sbrInstruct                    
                };

                // A negative column means the entry has no place in the record's data values. In
                // that case IevOld stays unset; otherwise it holds a clone so later edits to the
                // current value leave the snapshot unchanged.
                int iCol = irb.ColumnsInData[iwei.IndexEntry];
                if (iCol >= 0)
                {
                    iwe.IevOld = iriCurrent.IeiDataValues[iCol].ievCurrent.Clone();
                }

                // make entry with responses - don't do others
                if (entry.IsQuestionOrVariable)
                {
                    // Only questions and variables carry a response list and answer type, so the
                    // cast is done once here for the code below.
                    iwe.Qve = (QueVarEntry)iwe.Entry;

                    // that may trigger a skip, if no responses left after check filtering
                    if (iwe.Entry.HasResponseFromList)
                    {
                        // Runs before ResponsesToShow because that method compares each hidden
                        // response against iwe.SelectedResps.
                        InputTools.GetSelectedResponses(iwe);

                        // if this is question and no responses left - skip
                        //  - but don't skip first in list, even if none left - 
                        //  probably want to see instructions
                        if (ResponsesToShow(iwe) == 0)
                        {
                            // A question at position 0 is still shown with no responses, so its
                            // instructions can be seen; at any later position it is skipped.
                            if ((entry.EntryType == EntryTypes.Question) && (iwe.PositionOnScreen > 0))
                            {
                                showingEntry = false;
                                return InputEntryNeeded.DoNotShow;
                            }
                        }
                    }

                    //***********************************************************
                    // preselect - if going forwards, not back, and we have data
                    // to enter, and there is not a value already entered
                    if ((iCol > 0) && (imd == InputMoveDirection.Forwards))
                    { 
                        // Preselection runs only when moving forwards and the column is above
                        // zero. Going back leaves the value as entered.
                        if (iwe.Entry.EntryType == EntryTypes.Question)
                        { 
                            QuestionEntry qe = (QuestionEntry)iwe.Qve;
                            InputEntryInfo iei = iriCurrent.IeiDataValues[iCol];
                            // A value the user typed in (ManualValue) is never overwritten by a
                            // preset.
                            if ((qe.EntryPreSelect != null) &&
                                (iei.ievCurrent.Ies != InputEntryStatus.ManualValue))
                            { 
                                if (qe.EntryPreSelect.RefersToEntry)
                                { 
                                    // When RefersToEntry is set, SelectFromEntryName names another
                                    // entry whose stored value supplies this one; it is looked up
                                    // in the randomized list.
                                    InputWindowEntryInfo iwei_P = FindInRandomList(qe.EntryPreSelect.SelectFromEntryName);

                                    if (iwei_P != null)
                                    { 
                                        int iCol_P = irb.ColumnsInData[iwei_P.IndexEntry];
                                        if (iCol_P >= 0)
                                        { 
                                            Entry entry_P = Pdp.Entries[iwei_P.IndexEntry];

                                            InputEntryInfo iei_P =
                                                iriCurrent.IeiDataValues[iCol_P];

                                            // Matching answer types copy the source value as is,
                                            // marked Preset with no data-log type. The record is
                                            // flagged as updated, rechecked and redrawn in the
                                            // list.
                                            if (iwe.Qve.AnswerType == entry_P.AnswerType)
                                            { 
                                                iei.ReplaceQuestionValue(0, InputEntryStatus.Preset,
                                                                            iei_P.ievCurrent.ObjectValue);
                                                iei.dlit = DataLogItemTypes.None;

                                                iriCurrent.HasBeenUpdated = true;
                                                CheckRecord();
                                                ShowValueInList(iwe);
                                            }
                                            else
                                            {
                                                // An integer source feeding a multi answer is read
                                                // as a count. The first that many responses in
                                                // display order are selected. For example, a value
                                                // of 3 over showing responses 5, 2, 7, 9 gives {5,
                                                // 2, 7}, and a value of 10 over four showing
                                                // responses is capped to all four.
                                                if ((iwe.Qve.AnswerType == AnswerType.Multi) &&
                                                    (entry_P.AnswerType == AnswerType.Integer))                                                    
                                                {
                                                    int iRes_Count = 0;
                                                    if (iei_P.ievCurrent.ObjectValue != null)
                                                    { 
                                                        // The stored integer is unboxed as long before
                                                        // narrowing, so the source value must be held as a
                                                        // boxed long for this cast to succeed.
                                                        iRes_Count = (int)((long)iei_P.ievCurrent.ObjectValue);
                                                        if (iRes_Count > iwe.RcToShow.Count)
                                                        {
                                                            iRes_Count = iwe.RcToShow.Count;
                                                        }
                                                    }

                                                    if (iRes_Count > 0)
                                                    { 
                                                        int[] aiRes = new int[iRes_Count];
                                                        int j = 0;
                                                        foreach (Response r in iwe.RcToShow)
                                                        { 
                                                            aiRes[j++] = r.ResponseNumber;
                                                            if (j >= iRes_Count)
                                                            { 
                                                                break;
                                                            }
                                                        }
                                                        iei.ReplaceQuestionValue(0, InputEntryStatus.Preset, aiRes);
                                                    }
                                                    else
                                                    {
                                                        // A zero or missing count clears the value, still as
                                                        // a Preset.
                                                        iei.ReplaceQuestionValue(0, InputEntryStatus.Preset);
                                                    }

                                                    iei.dlit = DataLogItemTypes.None;

                                                    iriCurrent.HasBeenUpdated = true;
                                                    CheckRecord();
                                                    ShowValueInList(iwe);                                                    
                                                }
                                                else
                                                {                                                    

                                                    // Any other pair of answer types is reported as an
                                                    // error and the entry is shown without a preset.
                                                    MessageBox.Show(AllTexts.ERR_Entry_Preselect,
                                                                    AllTexts.INF_Banner_Request,
                                                                    MessageBoxButton.OK, MessageBoxImage.Error);                                                
                                                }
                                            } 
                                        }

                                        // With AutoSelect the entry is never displayed, whether or
                                        // not a value was copied. Without it, the snapshot and
                                        // selected responses are refreshed so the control opens on
                                        // the preset value.
                                        if (qe.EntryPreSelect.AutoSelect)
                                        { 
                                            showingEntry = false;
                                            return InputEntryNeeded.DoNotShow;
                                        }
                                        else
                                        { 
                                            iwe.IevOld = iei.ievCurrent.Clone();
                                            if (iwe.Entry.HasResponseFromList)
                                            { 
                                                InputTools.GetSelectedResponses(iwe);
                                            }
                                        }                                        
                                    }
                                }
                                else
                                {
                                    if (iwe.Entry.AnswerType == AnswerType.Character)
                                    { 
                                        // Without RefersToEntry, SelectFromEntryName is itself the
                                        // literal value. Only character answers accept it, cut to
                                        // DataWidth; for example, "ABCDEF" with width 4 stores
                                        // "ABCD". The entry is then not shown.
                                        string s = qe.EntryPreSelect.SelectFromEntryName;
                                        if (s.Length > qe.DataWidth)
                                        { 
                                            s = s.Substring(0, qe.DataWidth);
                                        }
                                        iei.ReplaceQuestionValue(0, InputEntryStatus.Preset, s);
                                        showingEntry = false;
                                        return InputEntryNeeded.DoNotShow;
                                    }

                                    // A literal preselect on any non-character question is
                                    // reported and the entry is still shown.
                                    MessageBox.Show(AllTexts.ERR_Entry_Preselect,
                                                    AllTexts.INF_Banner_Request,
                                                    MessageBoxButton.OK, MessageBoxImage.Error);                                    
                                }
                            }
                        }
                    }

                    //*************************************************************
                    
                    switch (entry.AnswerType)
                    {
                        case AnswerType.Single:
                            WpfControlInputSingle wis = new WpfControlInputSingle(psMain, Pdp, iwe);
                            iwe.Uc = wis;
                            panelForQuestions.Children.Add(wis);

                            // A failed PrepareLayout marks the control NotWanted. isShowAllFailed
                            // then makes the height check below remove it, unless it is first on
                            // screen.
                            if (!wis.PrepareLayout())
                            {
                                wis.NotWanted = true;
                            }

                            isShowAllFailed = wis.NotWanted;
                            wis.Focusable = true;

                            break;

                        case AnswerType.Multi:
                            WpfControlInputMulti wim = new WpfControlInputMulti(psMain, Pdp, iwe);
                            iwe.Uc = wim;
                            panelForQuestions.Children.Add(wim);

                            if (!wim.PrepareLayout())
                            {
                                wim.NotWanted = true;
                            }

                            isShowAllFailed = wim.NotWanted;
                            wim.Focusable = true;
                            break;

                        case AnswerType.Integer:
                            WpfControlInputInteger wii = new WpfControlInputInteger(psMain, Pdp, iwe);
                            iwe.Uc = wii;
                            panelForQuestions.Children.Add(wii);
                            wii.Focusable = true;
                            break;

                        case AnswerType.Date:
                            WpfControlInputDate wid = new WpfControlInputDate(psMain, Pdp, iwe);
                            iwe.Uc = wid;
                            panelForQuestions.Children.Add(wid);
                            wid.Focusable = true;
                            break;

                        case AnswerType.Time:
                            WpfControlInputTime wit = new WpfControlInputTime(psMain, Pdp, iwe);
                            iwe.Uc = wit;
                            panelForQuestions.Children.Add(wit);
                            wit.Focusable = true;
                            break;

                        case AnswerType.Float:
                            WpfControlInputFloat wif = new WpfControlInputFloat(psMain, Pdp, iwe);
                            iwe.Uc = wif;
                            panelForQuestions.Children.Add(wif);
                            wif.Focusable = true;
                            break;

                        case AnswerType.Character:
                        case AnswerType.Verbatim:
                            // A verbatim answer gets a control only when a verbatim file is in
                            // use; otherwise iwe.Uc stays null and the entry adds no height.
                            if ((entry.AnswerType != AnswerType.Verbatim) || (irb.UsingVerbatimFile) )
                            {
                                WpfControlInputCharacter wic = new WpfControlInputCharacter(psMain, Pdp, iwe);
                                iwe.Uc = wic;
                                panelForQuestions.Children.Add(wic);
                                wic.Focusable = true;
                            }
                            break;

                        case AnswerType.None:
                            // A display-only entry is marked OK at once since there is nothing to
                            // answer. Layout is updated before reading ActualHeight so the
                            // measured height is current.
                            var wino = new WpfControlInputNone(psMain, Pdp, iwe);
                            iwei.Iess = InputEntryShowingStatus.OK;
                            iwe.Uc = wino;
                            panelForQuestions.Children.Add(wino);
                            panelForQuestions.UpdateLayout();

                            heightForEntry = iwe.Uc.ActualHeight;
                            // The media grid takes whatever height is left, with a minimum of 1.
                            // For example, 400 available and a control of 120 gives 280; a control
                            // of 450 gives 1.
                            if (iwe.HeightAvailable - heightForEntry > 0)
                            {
                                wino.mediaGrid.Height = iwe.HeightAvailable - heightForEntry;
                            }
                            else
                            {
                                wino.mediaGrid.Height = 1;
                            }
                            wino.Focusable = true;

                            if (iwei.NeedsImage)
                            {
                                // ShowPicture sets WpfCPS for an image or WpfCMS for video or
                                // music; either may stay null if loading failed.
                                ShowPicture(iwei);
                                if (WpfCPS != null)
                                {
                                    wino.mediaGrid.Children.Add(WpfCPS);
                                }
                                if (WpfCMS != null)
                                {
                                    wino.mediaGrid.Children.Add(WpfCMS);
                                    // For media, the move direction is kept for Video_Ending, and
                                    // the entry is left Unknown until playback ends. Focus moves
                                    // to Next while it plays.
                                    imdVideo = imd;
                                    buttonNext.Focus();
                                    WpfCMS.OnMediaShowEnded += new WpfControlMediaShow.MediaShowEnded(Video_Ending);
                                    showingVideo = true;
                                    iwei.Iess = InputEntryShowingStatus.Unknown;
                                    WpfCMS.PlayMedia();
                                }
                            }
                            break;
                    }

                    // Variables need no answer on screen, so they are marked OK as soon as their
                    // control is built.
                    if (entry.EntryType == EntryTypes.Variable)
                    {
                        iwei.Iess = InputEntryShowingStatus.OK;
                    }
                }

                // filter
                if (entry.EntryType == EntryTypes.Filter)
                {
                    // Filters sit outside the question/variable branch. They get a logic control
                    // and are marked OK straight away.
                    var fe = (FilterEntry)entry;
                    var wil = new WpfControlInputLogic(psMain, iwe, fe, irb);
                    iwe.Uc = wil;
                    panelForQuestions.Children.Add(wil);
                    iwei.Iess = InputEntryShowingStatus.OK;
                }

                // Layout must be updated here so ActualHeight reflects the control just added
                // before it is measured.
                panelForQuestions.UpdateLayout();

                var wic1 = iwe.Uc as WpfControlInputCharacter;
                if (wic1 != null)
                {
                    // Character controls report their own height from SetTextBoxLines instead of
                    // ActualHeight.
                    heightForEntry = wic1.SetTextBoxLines();
                }
                else
                {
                    heightForEntry = iwe.Uc == null ? 0 : iwe.Uc.ActualHeight;
                }

                // The running total spans every entry drawn since ClearEntryDisplay reset it.
                usedHeightSoFar = usedHeightSoFar + heightForEntry;

                // The first entry on screen is never removed, even if too tall, so a page always
                // shows at least one entry. Later ones are taken back out when they fail layout or
                // push the total past the grid height.
                if (iwe.PositionOnScreen > 0)
                {
                    if (isShowAllFailed || (usedHeightSoFar > GridForQuestions.ActualHeight))
                    {
                        panelForQuestions.Children.Remove(iwe.Uc);
                        panelForQuestions.UpdateLayout();
                        showingEntry = false;
                        return InputEntryNeeded.StopDrawingHere;
                    }
                }
                // Only entries kept on screen reach IweAll, which ShowButtons and focus handling
                // index into.
                iwi.IweAll.Add(iwe);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            showingEntry = false;
            return InputEntryNeeded.Normal;
        }

        /// <summary>
        /// Assumes the entry is a QuestionEntry with a picture path. The extension decides between
        /// media and image. In both branches the wait cursor is restored because the catch reports
        /// the error and does not rethrow.
        /// </summary>
        private void ShowPicture(InputWindowEntryInfo iwei)
        {

            string strPath = ((QuestionEntry)Pdp.Entries[iwei.IndexEntry]).strPictureFullPath;
            string strFile = Path.GetFileName(strPath);
            string strExt = Path.GetExtension(strPath);

            // if it is a media file, make a media part parameter and 
            // send input for window creation 
            if (EntryConstants.VideoFileTypes.Contains(strExt) ||
                  EntryConstants.MusicFileTypes.Contains(strExt))
            {
                Cursor oldCsr = Cursor;
                Cursor = Cursors.Wait;
                try
                {
                    // look for file in packages etc.
                    string sPath = PackageHandling.GetVideoFileName(ppiList, strFile);
                    if (sPath != null)
                    {
                        strPath = sPath;
                    }
                    WpfCMS = new WpfControlMediaShow(strPath);                    
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                Cursor = oldCsr;
                // Returning here keeps a media file from also being tried as an image.
                return;
            }

            // do that with the image
            Cursor oldCsrP = Cursor;
            Cursor = Cursors.Wait;
            try
            {
                Bitmap bmp;

                // look for file in packages etc.
                var bmp2 = PackageHandling.GetBitmapFileName(ppiList, strFile);
                if (bmp2 != null)
                {
                    bmp = bmp2;
                }
                else
                {
                    bmp = (Bitmap)Bitmap.FromFile(strPath);
                }
                WpfCPS = new WpfControlPictureShow(bmp);
                buttonNext.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            Cursor = oldCsrP;
        }

        /// <summary>
        /// Rebuilds iwe.RcToShow and returns how many responses it holds. Any failure is reported,
        /// and the count reached so far is returned.
        /// </summary>
        private int ResponsesToShow(InputWindowEntry iwe)
        {
            int iResps = 0;
            iwe.RcToShow = new ResponseCollection();
            try
            {
                switch (iwe.Qve)
                {
                    // for a variable, all responses.
                    case VariableEntry ve:

                        // For a variable, only responses already in SelectedResps are listed, in
                        // response-list order.
                        for (int i = 0; i < ve.ResponseList.Count; i++)
                        {
                            Response r = ve.ResponseList[i];
                            // if selectable for showing
                            if (ve.EntryType == EntryTypes.Variable)
                            {
                                if (iwe.SelectedResps.Contains(r.ResponseNumber))
                                {
                                    iResps++;
                                    iwe.RcToShow.Add(r);
                                }
                            }
                        }
                        break;

                    case QuestionEntry qe:

                        // get the number of responses to show, not counting those at a fixed
                        // position when working out what order to show them
                        // [get a sorted list whose values can be changed as we check them]
                        int iRespInOrder = 0;
                        // Starts as the list order; it is replaced only when randomization
                        // applies. The loop counts responses not fixed in position, which are the
                        // ones that can move.
                        Response[] rsConvOrdered = new Response[qe.ResponseList.Count];

                        for (int i = 0; i < qe.ResponseList.Count; i++)
                        {
                            Response r = qe.ResponseList[i];

                            // keep the original order in an array
                            rsConvOrdered[i] = r;

                            // count those not frozen, and work out totals to show
                            if (!r.FixedPosition)
                            {
                                iRespInOrder++;
                            }
                        }

                        // if randomization of responses, work out the order required:
                        if (qe.RandomizeResponses && iRespInOrder > 0 &&
                            (iwo.Ifo.Dit == DataInputType.CAPI))
                        {
                            // save the order original
                            Response[] rsOld = (Response[])rsConvOrdered.Clone();
                            rsConvOrdered = new Response[qe.ResponseList.Count];

                            int[] arrRandom = null;
                            int iSeedSet = 0;
                            // A named random set takes its seed from slSeeds by upper-cased name.
                            // A missing name, missing entry or seed of zero falls back to the
                            // record's seed combined with the entry name.
                            if (!String.IsNullOrWhiteSpace(qe.StrRandomName) && (slSeeds != null)) 
                            // get seed for that set
                            {
                                slSeeds.TryGetValue(qe.StrRandomName.ToUpper(), out iSeedSet);
                            }

                            if (iSeedSet != 0)
                            {
                                // get a random list of inOrder positions to use in the array
                                // starting at seed interval
                                arrRandom = RandomList.RandomListGet(iSeedSet, iRespInOrder);
                            }
                            else
                            {
                                // get a random list of inOrder positions to use in the array
                                arrRandom = RandomList.RandomListGet(iriCurrent.SeedToUse,
                                       iwe.Entry.Name, iRespInOrder);
                            }

                            // eg if from 0,1,2,3  freeze=1
                            // we get array from first call:       2,0,0
                            // need because freezing 1.   modified 2,1,1
                            // then convert to:                     0,3,2

                            // so from that array of response numbers to display in order
                            // add the frozen ones in the same position they are in the response list
                            int iRandomIndex = 0;

                            // Each value in arrRandom is shifted up past every fixed position at
                            // or below it, in ascending order of fixed position. With four
                            // responses, index 1 fixed and arrRandom 2,0,1, the shift gives 3,0,2.
                            // The next loop then yields rsOld indices 3,1,0,2.
                            for (int i = 0; i < qe.ResponseList.Count; i++)
                            {
                                if (rsOld[i].FixedPosition)
                                {
                                    // correct the ones before it
                                    for (int j = 0; j < iRespInOrder; j++)
                                    {
                                        if (arrRandom[j] >= i)
                                        {
                                            arrRandom[j]++;
                                        }
                                    }
                                }
                            }

                            // with it corrected, can add in order
                            for (int i = 0; i < qe.ResponseList.Count; i++)
                            {
                                // Fixed responses keep their own slot; every other slot takes the
                                // next shifted index from arrRandom in turn.
                                if (rsOld[i].FixedPosition)
                                {
                                    // put this one in its unchanging place
                                    rsConvOrdered[i] = rsOld[i];
                                }
                                else
                                {
                                    // get a not frozen one in order, starting from start
                                    rsConvOrdered[i] = rsOld[arrRandom[iRandomIndex++]];
                                }
                            }
                        }

                        // check filtering for response - removing from list 
                        // depend on input modes
                        DataEditChecks dec = iwe.Irc.dec;
                        // The ResponseFiltered flag is added to the checks only while each
                        // response is tested below; the saved value is put back after the loop.
                        iwe.Irc.dec = iwe.Irc.dec | DataEditChecks.ResponseFiltered;            
                        
                        for (int i = 0; i < rsConvOrdered.Length; i++)
                        {
                            Response r = rsConvOrdered[i];
                            bool isCanShow = true;

                            // is response valid, depending upon the input mode selected
                            // because of flying or suspending, or because of valid responses set
                            // through valid/invalid cons or national index
                            if (r.RejectSupplemental || r.RefuseInput)
                            {
                                isCanShow = false;
                            }
                            else if ((iwe.Imiu == InputModeInUse.Input) && (r.SuspendInput))
                            {
                                isCanShow = false;
                            }
                            else if (Pdp.RejectUnallocated && String.IsNullOrWhiteSpace(r.Text))
                            {
                                isCanShow = false;
                            }
                            else if (iwe.Irb.CheckResponse(iwe.Irc, r.ResponseNumber) != ResponseValids.Valid)
                            {
                                isCanShow = false;
                            }

                            // save in RcToShow if valid - count
                            if (isCanShow)
                            {
                                iResps++;
                                iwe.RcToShow.Add(r);
                                if (!r.FixedPosition)
                                {
                                    iRespInOrder++;
                                }
                            }
                            else
                            {
                                // if selected, must not be selectable - remove it and issue warning
                                if (iwe.SelectedResps.Contains(r.ResponseNumber))
                                {
                                    MessageBox.Show(iwe.Qve.Name + AllTexts.ERR_Response_Removed +
                                                    r.ResponseNumber.ToString(), AllTexts.INF_Banner_Request,
                                                    MessageBoxButton.OK, MessageBoxImage.Error);
                                    iwe.SelectedResps.Remove(r.ResponseNumber);

                                    if (iwe.Entry.AnswerType == AnswerType.Single)
                                    {
                                        // A single answer holding the hidden response is cleared
                                        // to null in both the record and the snapshot.
                                        iriCurrent.IeiDataValues[irb.ColumnsInData[iwe.IndexEntry]].
                                            ReplaceQuestionValue(0, InputEntryStatus.Cleaned, null);

                                        iwe.IevOld = new InputEntryValue(0, InputEntryStatus.Cleaned, null);
                                    }
                                    else if (iwe.Entry.AnswerType == AnswerType.Multi)
                                    {
                                        // For a multi answer, the number is removed from the
                                        // snapshot's array, and an empty result becomes null. For
                                        // example, {2, 5} with 5 hidden becomes {2}, and {5}
                                        // becomes null.
                                        var aiResponses = (int[])iwe.IevOld.ObjectValue;
                                        if (aiResponses != null)
                                        {
                                            var liResponses = aiResponses.ToList();
                                            if (liResponses.Contains(r.ResponseNumber))
                                            {
                                                liResponses.Remove(r.ResponseNumber);
                                            }
                                            aiResponses = liResponses.ToArray();
                                            if (aiResponses.Length == 0)
                                            {
                                                aiResponses = null;
                                            }
                                            iwe.IevOld = new InputEntryValue(0, InputEntryStatus.Cleaned, aiResponses);
                                        }
                                        iriCurrent.IeiDataValues[irb.ColumnsInData[iwe.IndexEntry]].
                                             ReplaceQuestionValue(0, InputEntryStatus.Cleaned, aiResponses);

                                        iwe.IevOld = new InputEntryValue(0, InputEntryStatus.Cleaned, aiResponses);
                                    }
                                    iwi.IweiListRandomDo[iwe.IndexRandomEntry].Iess = InputEntryShowingStatus.Unknown;
                                    iriCurrent.HasBeenUpdated = true;
                                }
                            }
                        }
                        iwe.Irc.dec = dec;
                        break;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return iResps;
        }

        /// <summary>
        /// The check logs under the window title and entry name. It tests against the record's
        /// value when the entry has a data column, or against a new Untouched value when it does
        /// not. Returns null after reporting any exception.
        /// </summary>
        private InputRecordCheck MakeInputRecordCheck(int IndexToCheck)
        {
            try
            {
                InputWindowEntryInfo iwei = iwi.IweiListRandomDo[IndexToCheck];

                DataLog dlg = new DataLog(Title, Pdp.Entries[iwei.IndexEntry].Name, 100, Pdp.FullPath);
                var irc = new InputRecordCheck(0, suid.Dec, iriCurrent, dlg);
                int iCol = irb.ColumnsInData[iwei.IndexEntry];

                if (iCol >= 0)
                {
                    irc.irct = new InputRecordCheck.InputRecordCheckThis(Pdp.Entries[iwei.IndexEntry], iriCurrent.IeiDataValues[iCol]);
                }
                else
                {
                    irc.irct = new InputRecordCheck.InputRecordCheckThis(Pdp.Entries[iwei.IndexEntry],
                                                                         new InputEntryInfo(0, InputEntryStatus.Untouched));
                }

                return irc;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return null;
        }

        /// <summary>
        /// Sets Back, Next, Errors and the progress bar from the entry that has focus. With nothing
        /// on screen, the buttons and progress bar are disabled.
        /// </summary>
        private void ShowButtons()
        {
            try
            {
                if (iwi == null || iwi.IweiListRandomDo == null || iwi.IweAll == null 
                    || iwi.IweAll.Count == 0)
                {
                    buttonBack.IsEnabled = false;
                    buttonNext.IsEnabled = false;
                    progressBarInput.IsEnabled = false;
                    return;
                }

                // check something is showing to avoid index errors
                int indexToTest = indexWhichHasFocusOnScreen;
                // The focus index is clamped into IweAll, so a stale value or the -1 set by
                // ClearEntryDisplay still picks a valid entry.
                if (indexToTest >= iwi.IweAll.Count)
                {
                    indexToTest = iwi.IweAll.Count - 1;
                }
                else if (indexToTest < 0)
                {
                    indexToTest = 0;
                }

                int iRandomToTest = iwi.IweAll[indexToTest].IndexRandomEntry;
                bool hasPrevious = false;

                // Back is enabled only if some earlier entry in randomized order would be shown
                // when moving backwards. The scan stops at the first one found.
                for (int i = iRandomToTest - 1; i >= 0; i--)
                {
                    InputWindowEntryInfo iwei = iwi.IweiListRandomDo[i];
                    if (ShouldShowEntry(i, iwei, InputMoveDirection.Backwards) ==
                        InputShowEntry.Yes)
                    {
                        hasPrevious = true;
                        break;
                    }
                }

                buttonBack.IsEnabled = hasPrevious;
                buttonNext.IsEnabled = true;

                // The Errors button turns Tomato when the record's log has contents, and goes back
                // to the kept brush otherwise.
                buttonErrors.IsEnabled = (dlLogForRecord != null) && (dlLogForRecord.HasContents);
                if (buttonErrors.IsEnabled)
                {
                    buttonErrors.Foreground = Brushes.Tomato;
                }
                else
                {
                    buttonErrors.Foreground = brushErrorKeep;
                }

                // Progress is the randomized index clamped to the bar's range; for example, index
                // 60 on a bar with maximum 50 shows 50.
                if (iRandomToTest >= 0)
                {
                    if (iRandomToTest < progressBarInput.Minimum)
                    {
                        progressBarInput.Value = progressBarInput.Minimum;
                    }
                    else if (iRandomToTest > progressBarInput.Maximum)
                    {
                        progressBarInput.Value = progressBarInput.Maximum;
                    }
                    else
                    {
                        progressBarInput.Value = iRandomToTest;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Resets page state before new entries are drawn. Focus goes back to -1 and the used
        /// height to zero, so the next page's overflow test starts empty.
        /// </summary>
        private void ClearEntryDisplay()
        {
            try
            {
                indexWhichHasFocusOnScreen = -1;
                usedHeightSoFar = 0;
                showingVideo = false;

                toolStatusType.Text = "";
                toolStatusKeyed.Text = "";

                panelForQuestions.Children.Clear();
                ShowInputError("");
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion
    }
}

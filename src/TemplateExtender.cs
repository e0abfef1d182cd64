/*
 * Expands marker blocks in a mail body, "$t" for the To recipients and "$c" for the Cc recipients,
 * into formatted recipient lists, and can later put the original markers back. ExchangeTemplate
 * finds each marker through PushbackTemplateKeyword, which loads LineWidth, Title, Params and
 * ParamQueue. ExchangeComposeTemplate then runs the queued fields over every recipient via
 * ExpandParameterQueue and the Func* writers, and rewrites the body. Because these fields and
 * Status are shared, each marker is parsed and expanded before the next one is parsed. Every
 * expansion stores the replaced marker text and its new range in Saver, which UndoTemplate uses to
 * restore the body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using SsOutlook;


namespace EvriLio
{
    public partial class TemplateExtender
    {
        /// <summary>
        /// Marker syntax is "$t" or "$c", then optional digits for the line width, then optional
        /// title text on the same line, then a block such as "($o r$n, $r)" that holds the fields
        /// between these two brackets.
        /// </summary>
        const char			EnterBlock = '(';
        const char			ExitBlock = ')';
        const string		ExpandTo = "$t";
        const string		ExpandCc = "$c";
        /// <summary>
        /// These are the field codes the FindTemplateParameter check accepts; a code outside this
        /// set ends its scan of the block.
        /// </summary>
        const string        ParamCharacters	= "OIoinpjflsr";
        const char			OrgComp  = 'o';
        const char			PartComp = 'i';
        const char			Org      = 'O';
        const char			Part     = 'I';
        const char			Name     = 'n';
        const char			Suffix   = 'p';
        const char			JobTitle = 'j';
        const char			FirstName= 'f';
        const char			LastName = 'l';
        /// <summary>
        /// Spacer and CR are field codes of their own ($s, $r). Written right after another field's
        /// code they act as terminators, and an 'r' inside a separator also ends it.
        /// </summary>
        const char			Spacer   = 's';
        const char			CR       = 'r';
        /// <summary>
        /// PushbackTemplateParameter stops queuing after this many fields in one block, and any
        /// further fields in that block are ignored.
        /// </summary>
        const int			MAX_PARAMETERS = 16;

        /// <summary>
        /// Text between the width digits and '(' of the current marker. It starts the expansion and
        /// is dropped along with it when no field produced text.
        /// </summary>
        string                      Title;
        /// <summary>
        /// Wrap width taken from the marker's digits. It is -1 when there are no digits or they
        /// parse to 0, and -1 turns wrapping off.
        /// </summary>
        int                         LineWidth;
        /// <summary>
        /// Number of fields queued for the current marker, or -1 for a malformed block.
        /// ExpandParameterQueue only runs fields when it is positive.
        /// </summary>
        int                         Params;
        /// <summary>
        /// Fields of the current marker in block order. The list is created on the first field of a
        /// run and cleared for each later marker.
        /// </summary>
        List<ReplaceTemplateParams> ParamQueue;
        /// <summary>
        /// Per-recipient flags that ExpandParameterQueue sets and the Func* methods read. Because
        /// this is a struct field, assignments to its properties change it in place.
        /// </summary>
        ReplacingStatus             Status;
        /// <summary>
        /// Undo records, at most one per item, because PostExpandTo and PostExpandCc update an
        /// existing record matched with == instead of adding a second one.
        /// </summary>
        List<SaveTemplate>          Saver;

        /// <summary>
        /// Undo data for one expansion: the marker text it replaced and the [Start, End) range the
        /// expansion now occupies in the body.
        /// </summary>
        class ExpandData
        {
            public string Expander { get; set; }
            public int Start { get; set; }
            public int End { get; set; }
            public ExpandData()
            {
            }
            public ExpandData(string expander, int start, int end)
            {
                Expander = String.Copy(expander);
                Start = start;
                End = end;
            }
        };

        /// <summary>
        /// Undo record for one item, holding its last To expansion and its last Cc expansion;
        /// either may be null.
        /// </summary>
        class SaveTemplate
        {
            public ItemPropertyAccessor ItemWrapper { get; set; }
            public ExpandData To { get; set; }
            public ExpandData Cc { get; set; }
        };

        partial class ReplaceTemplateParams
        {
            /// <summary>
            /// Spaces is the number written before the field code, and Repeat is set for lowercase
            /// o and i. Separator follows the field unless EndsEntry drops it, and Return asks for
            /// a line break after the field.
            /// </summary>
            public int Spaces { get; set; }
            public bool Repeat { get; set; }
            public string Separator { get; set; }
            public bool Return { get; set; }
            public ReplaceTemplateParams()
            {
                Spaces = 0;
                Repeat = false;
                // This default separator is used for a field whose code is followed directly by
                // '$' or by the end of the block.
                Separator = " ";
                Return = false;
                Function = null;
            }
        };

        /// <summary>
        /// ChangedCompany and ChangedPart compare the recipient with the previous one.
        /// ChangeNextPart is true when the next recipient's company differs or this is the last
        /// recipient, and EndsEntry is set separately for each field.
        /// </summary>
        struct ReplacingStatus
        {
            public int ExpandLength { get; set; }
            public bool ChangedCompany { get; set; }
            public bool ChangedPart { get; set; }
            public bool ChangeNextPart { get; set; }
            public bool LastMember { get; set; }
            public bool EndsEntry { get; set; }
        };

        /// <summary>
        /// Saver starts empty; ParamQueue is only created once the first field of a run is parsed.
        /// </summary>
        public TemplateExtender()
        {
            Saver = new List<SaveTemplate>();
        }

        /// <summary>
        /// Expands every "$t" marker against ToList, then every "$c" marker against CcList,
        /// searching the body again from its start each time because each replacement changes the
        /// text. Returns true when at least one marker was expanded. Returns false when none was,
        /// when a found marker meets an empty recipient list, or when an exception is thrown.
        /// Replacements written before a failure stay in the body.
        /// </summary>
        public bool ExchangeTemplate(ItemPropertyAccessor wrapper)
        {
            int             pos;
            int             expandLength = 0;
            // initialized is shared by both loops. The first field parsed in the whole run creates
            // ParamQueue and drops this item's old undo record, and later markers only clear the
            // queue.
            bool            initialized = false;
            bool            result = false;

            try
            {
                string body = wrapper.Body;
                wrapper.ResetRecipientsProperties();

                // pos is where the marker's '$' sits, and expandLength is how many characters it
                // spans through ')'.
                while ((pos = PushbackTemplateKeyword(wrapper, body, ExpandTo, ref expandLength, ref initialized)) != -1)
                {
                    if (ExchangeComposeTemplate(wrapper, OlMailRecipientType.olTo, wrapper.ToList, ref body, pos, expandLength) == false)
                    {
                        return false;
                    }

                    result = true;
                }

                // Cc markers are handled only after all To markers, and Title, LineWidth and
                // ParamQueue are reloaded for each one.
                while ((pos = PushbackTemplateKeyword(wrapper, body, ExpandCc, ref expandLength, ref initialized)) != -1)
                {
                    if (ExchangeComposeTemplate(wrapper, OlMailRecipientType.olCC, wrapper.CcList, ref body, pos, expandLength) == false)
                    {
                        return false;
                    }

                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        // オリジナルに差し替えた後削除しないでデータを保存しておく
        public bool PostExpandTo(ItemPropertyAccessor wrapper, string expander, int start, int end)
        {
            SaveTemplate data;

            // Replaces the To data of this item's undo record, or adds a new record with no Cc
            // data; it always returns true. Start and end are offsets in the body as it stands
            // after the expansion.
            foreach (SaveTemplate d in Saver)
            {
                if (d.ItemWrapper == wrapper)
                {
                    d.To = new ExpandData(expander, start, end);
                    return true;
                }
            }

            data = new SaveTemplate();

            data.ItemWrapper = wrapper;
            data.To = new ExpandData(expander, start, end);
            data.Cc = null;

            Saver.Add(data);
            return true;
        }

        // オリジナルに差し替えた後削除しないでデータを保存しておく
        public bool PostExpandCc(ItemPropertyAccessor wrapper, string expander, int start, int end)
        {
            SaveTemplate data;

            // Works like PostExpandTo but for the Cc data, and keeps the To data of an existing
            // record.
            foreach (SaveTemplate d in Saver)
            {
                if (d.ItemWrapper == wrapper)
                {
                    d.Cc = new ExpandData(expander, start, end);
                    return true;
                }
            }
            
            data = new SaveTemplate();

            data.ItemWrapper = wrapper;
            data.To = null;
            data.Cc = new ExpandData(expander, start, end);

            Saver.Add(data);
            return true;
        }

        /// <summary>
        /// Removes the first undo record for this item and reports whether one existed. It runs
        /// when a new run parses its first field, so undo data from an earlier run is discarded.
        /// </summary>
        bool DeleteSave(ItemPropertyAccessor wrapper)
        {
            for (int i = 0; i < Saver.Count; i++)
            {
                if (Saver[i].ItemWrapper == wrapper)
                {
                    Saver.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the text holds a "$t" or "$c" marker whose block has at least one valid field,
        /// using the checks in FindTemplateKeyword.
        /// </summary>
        bool HasTemplateKeywords(string text)
        {
            if (FindTemplateKeyword(text, ExpandTo) != null)
            {
                return true;
            }
            if (FindTemplateKeyword(text, ExpandCc) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the body from the first marker whose block parses to at least one field code, or
        /// null.
        /// </summary>
        string FindTemplateKeyword(string text, string expander)
        {
            int len = expander.Length;
            int pos = 0;

            while ((pos = text.IndexOf(expander, pos)) != -1)
            {
                string str = text.Substring(pos + len);
                // A marker at the very end of the text ends the whole search, not just this match.
                if (str.Length == 0)
                {
                    return null;
                }
                var i = 0;
                // まず、次の文字まで整数のみかコードをスキップする
                while (i < str.Length && Char.IsDigit(str[i]))
                {
                    i++;
                }
                // 最初の括弧が出るまでスキップ
                while (i < str.Length && str[i] != EnterBlock)
                {
                    // 出る前に制御コードが出たらエラーで抜ける
                    if (str[i] == '\0' || str[i] == '\n')
                    {
                        break;
                    }
                    i++;
                }
                // The match only counts when '(' appears on the marker's own line and a ')'
                // follows it.
                if (i < str.Length && str[i] == EnterBlock)
                {
                    // The first ')' after '(' closes the block, so a separator can never contain
                    // ')'.
                    var end_pos = str.IndexOf(ExitBlock, i + 1);
                    if (end_pos != -1)
                    {
                        int count = FindTemplateParameter(str, i + 1, end_pos);
                        if (count > 0)
                        {
                            return text.Substring(pos);
                        }
                    }
                }
                // Resumes past the marker and the digits and title just skipped, so the same
                // marker is not matched again.
                pos = pos + len + i;
            }
            return null;
        }

        /// <summary>
        /// Checks a block without building any fields. It returns the number of fields between
        /// start_pos and tail_pos, -1 for a malformed field, or the count so far when it meets an
        /// unknown code. $r and $s must be followed at once by '$' or the block end; other codes
        /// may take a separator, which an 'r' ends. For "($n, $r)" the count is 2.
        /// </summary>
        int FindTemplateParameter(string text, int start_pos, int tail_pos)
        {
            int count = 0;
            int pos = start_pos;

            while (text[pos] == '$' && pos < tail_pos)
            {
                pos++;

                if (tail_pos <= pos)
                {
                    return -1;
                }

                // Digits give the indent; here they are only skipped.
                while (Char.IsDigit(text[pos]))
                {
                    pos++;
                }

                if (tail_pos <= pos)
                {
                    return -1;
                }

                if (!ParamCharacters.Contains(text[pos]))
                {
                    break;
                }

                if (text[pos] == CR || text[pos] == Spacer)
                {
                    pos++;

                    if (pos == tail_pos || text[pos] == '$')
                    {
                        count++;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    pos++;
                    var index = 0;
                    // Consumes the separator up to the next '$', the block end or an 'r', counting
                    // its characters.
                    while (text[pos] != '$' && pos < tail_pos)
                    {
                        if (text[pos++] == CR)
                        {
                            break;
                        }
                        index++;
                        // 0x1f is 31, so a separator that reaches 31 characters without a '$', an
                        // 'r' or the block end rejects the block; 30 characters still pass.
                        if (index >= 0x1f)
                        {
                            return -1;
                        }
                    }
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Finds the first marker whose block parses to at least one field, loading LineWidth,
        /// Title, Params and ParamQueue as it goes. It returns the marker's start with tempLength
        /// set to its span, or -1 when there is none. Markers that fail to parse are skipped but
        /// still overwrite these fields. Example: in "a$t12 To:($n)", pos is 1, LineWidth 12, Title
        /// " To:", Params 1 and tempLength 12.
        /// </summary>
        int PushbackTemplateKeyword(ItemPropertyAccessor wrapper, string text, string expander, ref int tempLength, ref bool initialized)
        {
            int len = expander.Length;
            int pos = 0;

            while ((pos = text.IndexOf(expander, pos)) != -1)
            {
                var size_s = "";
                int back_pos = pos + len;
                if (text.Length <= back_pos)
                {
                    return -1;
                }
                // まず、次の文字まで整数のみかコードをスキップする
                while (back_pos < text.Length && char.IsDigit(text[back_pos]))
                {
                    size_s += text[back_pos++];
                }
                // Digits that fail to parse leave size at 0, the same as having no digits.
                int.TryParse(size_s, out int size);
                LineWidth = 0 < size ? size : -1;
                Title = "";
                // 最初の括弧が出るまでスキップ
                while (back_pos < text.Length && text[back_pos] != EnterBlock)
                {
                    // 出る前に制御コードが出たらエラーで抜ける
                    if (text[back_pos] == '\0' || text[back_pos] == '\n')
                    {
                        break;
                    }
                    Title += text[back_pos++];
                }
                if (back_pos < text.Length && text[back_pos] == EnterBlock)
                {
                    // The block ends at the first ')' after '(', and tempLength then covers the
                    // marker from its '$' through that ')'.
                    int back_tail = text.IndexOf(ExitBlock, back_pos + 1);
                    if (back_tail != -1)
                    {
                        Params = PushbackTemplateParameter(wrapper, text, back_pos + 1, back_tail, ref initialized);
                        if (0 < Params)
                        {
                            tempLength = back_tail - pos + 1;
                            return pos;
                        }
                    }
                }
                // Continues after the width and title just scanned, since the next IndexOf starts
                // from there.
                pos = back_pos;
            }
            return -1;
        }

        /// <summary>
        /// Builds a ReplaceTemplateParams for each field from enter up to tail, at most
        /// MAX_PARAMETERS of them, and returns how many were queued or -1 for a malformed field.
        /// Right after the code, an 'r' or 's' ends the field ('r' also sets Return) and must be
        /// followed by '$' or the block end. Other text becomes the separator. Example: "$o r$n,
        /// $r" gives FuncOrg with separator " " and Return, then FuncName with ", ", then FuncCR.
        /// </summary>
        int PushbackTemplateParameter(ItemPropertyAccessor wrapper, string text, int enter, int tail, ref bool initialized)
        {
            int count = 0;
            int pos = enter;

            // A queue left over from an earlier marker, including fields of a block that failed,
            // is emptied before parsing.
            if (initialized)
            {
                ParamQueue.Clear();
            }

            // Fields must follow one another directly; any character other than '$' where a field
            // should start ends the field list.
            while (text[pos] == '$' && pos < tail && count < MAX_PARAMETERS)
            {
                ReplaceTemplateParams par = new ReplaceTemplateParams();

                pos++;

                if (tail <= pos)
                {
                    return -1;
                }

                string spacer = "";
                while (Char.IsDigit(text[pos]))
                {
                    spacer += text[pos++];
                }

                if (tail <= pos)
                {
                    return -1;
                }

                // Without digits, Spaces stays 0.
                int.TryParse(spacer, out int size);
                par.Spaces = size;

                par.Repeat = text[pos] == OrgComp || text[pos] == PartComp;
                FnReplaceTemplate fn = null;
                // A code outside this switch leaves Function null, and ExpandParameterQueue then
                // skips that field.
                switch (text[pos++])
                {
                case OrgComp:   fn = this.FuncOrg;
                    break;
                case PartComp:  fn = this.FuncPart;
                    break;
                case Org:       fn = this.FuncOrg;
                    break;
                case Part:      fn = this.FuncPart;
                    break;
                case Name:      fn = this.FuncName;
                    break;
                case Suffix:    fn = this.FuncSuffix;
                    break;
                case JobTitle:  fn = this.FuncJobTitle;
                    break;
                case FirstName: fn = this.FuncFirstName;
                    break;
                case LastName:  fn = this.FuncLastName;
                    break;
                case Spacer:    fn = this.FuncSpace;
                    break;
                case CR:        fn = this.FuncCR;
                    break;
                }
                par.Function = fn;
               
                if (text[pos] == CR || text[pos] == Spacer)
                {
                    par.Return = text[pos++] == CR;
                    if (pos != tail && text[pos] != '$')
                    {
                        return -1;
                    }
                }
                else if (text[pos] != '$' && pos < tail)
                {
                    // Characters up to the next '$' or the block end become the separator. An 'r'
                    // ends it early and sets Return, and if anything but '$' follows that 'r', the
                    // field list ends.
                    par.Separator = "";
                    while (text[pos] != '$' && pos < tail)
                    {
                        if (text[pos] != CR)
                        {
                            par.Separator += text[pos++];
                        }
                        if (text[pos] == CR)
                        {
                            par.Return = true;
                            pos++;
                            break;
                        }
                    }
                }
                // Only the first field parsed in a run creates the queue and drops the item's
                // previous undo record. Because initialized is passed by ref, later markers in the
                // same run reuse the queue.
                if (initialized == false)
                {
                    ParamQueue = new List<ReplaceTemplateParams>();

                    DeleteSave(wrapper);

                    initialized = true;
                }
                ParamQueue.Add(par);
                count++;
            }
            return count;
        }

        /// <summary>
        /// Formats addrList at textPos and writes the result into the body. header olTo records To
        /// undo data and header olCC records Cc data; any other value records none.
        /// </summary>
        bool ExchangeComposeTemplate(ItemPropertyAccessor wrapper, OlMailRecipientType header, List<MailAddressDetail> addrList, ref string text, int textPos, int tempLength)
        {
            // リストが空っぽだよ～
            if (addrList == null || addrList.Count == 0)
            {
                // An empty or missing list makes ExchangeTemplate stop and return false for the
                // whole run.
                return false;
            }

            int column = 0;
            int posInLine = 0;
            // Counts back from textPos to the previous newline, never examining index 0. In
            // "ab\n$t(...)" with textPos 3, only the '$' is counted, so column is 1; with no
            // earlier newline, column equals textPos.
            for (int i = textPos; 0 < i; i--)
            {
                if (text[i] == '\n')
                {
                    break;
                }
                column++;
            }

            // The expansion starts with the title, so the column where fields begin is shifted by
            // the title's length.
            int titleLength = Title.Length;
            string expansion = String.Copy(Title);
            // そして置換頭文字部が終わる地点
            column += titleLength;

            // Templates 中の置換テンプレートを抜き出して、ParamQueueVector にキューイング
            Status.ExpandLength = 0;
            // ChangeNextPart and EndsEntry are not reset here because they are assigned for every
            // recipient and field before being read.
            Status.ChangedCompany = false;
            Status.ChangedPart = false;
            Status.LastMember = false;
            if (ExpandParameterQueue(wrapper, header, addrList, ref expansion, ref column) == false)
            {
                return false;
            }

            // 差し替える内容がなければ空にする
            if (Status.ExpandLength == 0)
            {
                // When no field wrote anything, the title is dropped too and the marker is simply
                // removed from the body.
                expansion = "";
            }

            // The original marker text is kept so UndoTemplate can put it back.
            string curTemplate = text.Substring(textPos, tempLength);                
            // posInLine stays 0, so the recorded range starts at the marker's old position.
            int expandStart = textPos - posInLine;

            // $~~~...$ の内容を置換文字列に差し替える
            if (ExchangeComposeString(wrapper, ref text, textPos, tempLength, expansion))
            {
                // End of the expansion in the new body; together with expandStart this is the
                // range UndoTemplate replaces.
                int expandEnd = expandStart + expansion.Length;

                if (header == OlMailRecipientType.olTo)
                {
                    // オリジナルに差し替えた後削除しないでデータを保存しておく
                    PostExpandTo(wrapper, curTemplate, expandStart, expandEnd);
                }
                else if(header == OlMailRecipientType.olCC)
                {
                    // オリジナルに差し替えた後削除しないでデータを保存しておく
                    PostExpandCc(wrapper, curTemplate, expandStart, expandEnd);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces tempLength characters at textPos with exchange and writes the result to the
        /// item's Body. It also hands the result back through text so the caller's next search sees
        /// the new body; it always returns true.
        /// </summary>
        bool ExchangeComposeString(ItemPropertyAccessor wrapper, ref string text, int textPos, int tempLength, string exchange)
        {
            int posInLine = 0;

            int insertStart = textPos - posInLine;
            string newText = text.Substring(0, insertStart);
            newText += exchange;
            newText += text.Substring(textPos + tempLength);
            wrapper.Body = newText;
            text = newText;
            return true;
        }

        /// <summary>
        /// Runs every queued field once per recipient, in list order, appending to sourceBuffer.
        /// columnPos is carried across recipients so the line-width checks see the whole expansion.
        /// Before the fields run it sets the grouping flags; the first recipient counts as a
        /// company change unless its company is null. Always returns true.
        /// </summary>
        bool ExpandParameterQueue(ItemPropertyAccessor wrapper, OlMailRecipientType header, List<MailAddressDetail> addrList, ref string sourceBuffer, ref int columnPos)
        {
            MailAddressDetail prev = null;
            string prevCompany = null;
            string prevPart = null;

            for (int j = 0; j < addrList.Count; j++)
            {
                MailAddressDetail addr = addrList[j];
                Status.ChangedCompany = false;
                Status.ChangedPart = false;
                // この人は基本的に初めての人
                if (prevCompany != addr.Company)
                {
                    Status.ChangedCompany = true;
                    Status.ChangedPart = true;
                }
                else if (prevPart != addr.Department)
                {
                    Status.ChangedPart = true;
                }
                prevCompany = addr.Company;
                prevPart = addr.Department;

                if (j == addrList.Count - 1)
                {
                    Status.LastMember = true;
                    // After the last recipient the next group always differs.
                    Status.ChangeNextPart = true;
                }
                else
                {
                    Status.LastMember = false;
                    // 次の人は所属が違う
                    Status.ChangeNextPart = addrList[j + 1].Company != prevCompany;
                }
                if (0 < Params)
                {
                    // The name-style fields drop their separator only where it ends the entry: at the
                    // block's last field, for the last recipient or at a company change that a line
                    // break follows (the field's own return, a closing $r, or the next company line).
                    int lastField = ParamQueue.FindLastIndex(p => p.Function != FuncSpace && p.Function != FuncCR);
                    // Both o and O map to FuncOrg, so either code at the start of the block counts
                    // as a following company line.
                    bool breakFollows = ParamQueue[Params - 1].Function == FuncCR || ParamQueue[0].Function == FuncOrg;
                    for (int k = 0; k < Params; k++)
                    {
                        var functor = ParamQueue[k];
                        var func = functor.Function;
                        // Example with "$o r$n, $r": lastField is 1 and breakFollows is true. The
                        // name therefore drops its ", " before a recipient of another company and
                        // for the last recipient, but keeps it between two recipients of the same
                        // company.
                        Status.EndsEntry = k == lastField && (Status.LastMember || Status.ChangeNextPart && (functor.Return || breakFollows));

                        if (func != null)
                        {
                            int size = functor.Function(addr, prev, ref sourceBuffer,
                                functor.Spaces, functor.Repeat, functor.Separator, functor.Return, ref columnPos);
                            // ExpandLength counts every character written, newlines included, and
                            // later fields use it to tell whether anything has been written yet.
                            Status.ExpandLength += size;
                        }
                    }
                }
                // The previous recipient lets FuncOrg and FuncPart suppress repeats and decide
                // where lines break.
                prev = addr;
            }
            return true;
        }

        /// <summary>
        /// Writes the recipient's company; with repeat set it writes nothing when the company
        /// equals the previous one, ignoring case. It indents by spaces only at column 0. After the
        /// separator it breaks the line when return_pos is set and the company changed, or when the
        /// column passes LineWidth. Returns the number of characters appended, newlines included.
        /// </summary>
        int FuncOrg(MailAddressDetail card, MailAddressDetail prevCard, ref string buffer, int spaces, bool repeat, string separator, bool return_pos, ref int nextColumn)
        {
            if (card == null || card.Company == null)
            {
                return 0;
            }
            if (repeat && prevCard != null && string.Compare(card.Company, prevCard.Company, true) == 0)
            {
                return 0;
            }
            string expand = "";
            int org_len = card.Company.Length;
            if (org_len <= 0)
            {
                return 0;
            }
            // A later recipient's company starts a new line, unless the line is already empty or
            // nothing has been written yet.
            if (prevCard != null && nextColumn != 0 && Status.ExpandLength != 0)
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            string s = "";
            if (0 == nextColumn)
            {
                s = "";    // Args.Spaces 分のスペースを用意する
                s = s.PadLeft(spaces, ' ');
                expand += s;
                nextColumn += spaces;
            }
            expand += card.Company;
            nextColumn += org_len;
            expand += separator;
            nextColumn += separator.Length;
            // With spaces 2, company "ACME", separator " " and column 0, the text is "  ACME " and
            // the column becomes 7. A LineWidth of 5 then adds a newline and resets the column to
            // 0.
            if ((return_pos && nextColumn != 0 && (Status.ChangedCompany))
                || (0 < LineWidth && LineWidth < nextColumn))
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            buffer += expand;
            return expand.Length;
        }

        /// <summary>
        /// Writes the recipient's department the way FuncOrg writes the company. With repeat set it
        /// skips a recipient whose company and department both equal the previous one's, compared
        /// case-sensitively. It starts a new line only when the company is the same but the
        /// department changed, and its closing break still depends on a company change.
        /// </summary>
        int FuncPart(MailAddressDetail card, MailAddressDetail prevCard, ref string buffer, int spaces, bool repeat, string separator, bool return_pos, ref int nextColumn)
        {
            if (card == null || card.Department == null)
            {
                return 0;
            }
            if (repeat && card.Company != null && prevCard != null && string.Compare(card.Company, prevCard.Company) == 0 && prevCard.Department != null && string.Compare(card.Department, prevCard.Department) == 0)
            {
                return 0;
            }
            string expand = "";
            int name_len = card.Department.Length;
            if (name_len <= 0)
            {
                return 0;
            }
            if (prevCard != null && nextColumn != 0 && string.Compare(card.Company, prevCard.Company) == 0 && string.Compare(card.Department, prevCard.Department) != 0 && 0 < Status.ExpandLength)
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            string s = "";
            if (0 == nextColumn)
            {
                s = "";    // Args.Spaces 分のスペースを用意する
                s = s.PadLeft(spaces, ' ');
                expand += s;
                nextColumn += spaces;
            }
            expand += card.Department;
            nextColumn += name_len;
            expand += separator;
            nextColumn += separator.Length;
            if ((return_pos && (0 != nextColumn) && (Status.ChangedCompany)) ||
                (0 < LineWidth && LineWidth < nextColumn))
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            buffer += expand;
            return expand.Length;
        }

        /// <summary>
        /// Writes the recipient's name, or the mail address when the name is null or empty, and
        /// nothing when both are. Unlike FuncOrg it wraps before writing when the name plus
        /// separator would pass LineWidth. It leaves the separator out when Status.EndsEntry is
        /// set.
        /// </summary>
        int FuncName(MailAddressDetail card, MailAddressDetail prevCard, ref string buffer, int spaces, bool repeat, string separator, bool return_pos, ref int nextColumn)
        {
            if (card == null)
            {
                return 0;
            }
            string expand = "";

            string name = card.Name;
            int name_len = name == null ? 0 : name.Length;
            if (name_len <= 0)
            {
                name = card.Mail;
                name_len = name == null ? 0 : name.Length;
                if (name_len <= 0)
                {
                    return 0;
                }
            }
            int separator_len = separator.Length;
            // Example: with LineWidth 20, column 15, a name of 6 characters and separator ", ", 15
            // + 6 + 2 = 23 exceeds 20. A newline comes first, and the name then starts at column 0
            // after the indent.
            if (0 < LineWidth && LineWidth < (nextColumn + name_len + separator_len))
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            string s = "";
            if (0 == nextColumn)
            {
                s = "";    // Args.Spaces 分のスペースを用意する
                s = s.PadLeft(spaces, ' ');
                expand += s;
                nextColumn += spaces;
            }
            expand += name;
            nextColumn += name_len;

            if (!Status.EndsEntry)
            {
                expand += separator;
                nextColumn += separator_len;
            }
            if (return_pos)
            {
                // && binds tighter than ||, so with return_pos set the break comes either before
                // another company when the line has text, or after the last recipient in any case.
                if (nextColumn != 0 && Status.ChangeNextPart || Status.LastMember)
                {
                    expand += Environment.NewLine;
                    nextColumn = 0;
                }
            }
            buffer += expand;
            return expand.Length;
        }

        /// <summary>
        /// Writes the recipient's Suffix using FuncName's wrapping, indent and separator rules but
        /// with no fallback. With return_pos set it breaks the line only before a recipient of
        /// another company or after the last one, since ChangeNextPart is true for the last
        /// recipient.
        /// </summary>
        int FuncSuffix(MailAddressDetail card, MailAddressDetail prevCard, ref string buffer, int spaces, bool repeat, string separator, bool return_pos, ref int nextColumn)
        {
            if (card == null)
            {
                return 0;
            }
            string expand = "";

            int name_len = card.Suffix == null ? 0 : card.Suffix.Length;
            if (name_len <= 0)
            {
                return 0;
            }
            int separator_len = separator.Length;
            if (0 < LineWidth && LineWidth < (nextColumn + name_len + separator_len))
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            string s = "";
            if (0 == nextColumn)
            {
                s = "";    // Args.Spaces 分のスペースを用意する
                s = s.PadLeft(spaces, ' ');
                expand += s;
                nextColumn += spaces;
            }
            expand += card.Suffix;
            nextColumn += name_len;

            if (!Status.EndsEntry)
            {
                expand += separator;
                nextColumn += separator_len;
            }
            if (return_pos && nextColumn != 0 && Status.ChangeNextPart)
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            buffer += expand;
            return expand.Length;
        }

        /// <summary>
        /// Uses the same layout as FuncSuffix for JobTitle, and writes nothing when the title is
        /// null or empty.
        /// </summary>
        int FuncJobTitle(MailAddressDetail card, MailAddressDetail prevCard, ref string buffer, int spaces, bool repeat, string separator, bool return_pos, ref int nextColumn)
        {
            if (card == null)
            {
                return 0;
            }
            string expand = "";

            int name_len = card.JobTitle == null ? 0 : card.JobTitle.Length;
            if (name_len <= 0)
            {
                return 0;
            }
            int separator_len = separator.Length;
            if (0 < LineWidth && LineWidth < (nextColumn + name_len + separator_len))
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            string s = "";
            if (0 == nextColumn)
            {
                s = "";    // Args.Spaces 分のスペースを用意する
                s = s.PadLeft(spaces, ' ');
                expand += s;
                nextColumn += spaces;
            }
            expand += card.JobTitle;
            nextColumn += name_len;

            if (!Status.EndsEntry)
            {
                expand += separator;
                nextColumn += separator_len;
            }
            if (return_pos && nextColumn != 0 && Status.ChangeNextPart)
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            buffer += expand;
            return expand.Length;
        }

        /// <summary>
        /// Uses the same layout as FuncSuffix for FirstName, and writes nothing when it is null or
        /// empty.
        /// </summary>
        int FuncFirstName(MailAddressDetail card, MailAddressDetail prevCard, ref string buffer, int spaces, bool repeat, string separator, bool return_pos, ref int nextColumn)
        {
            if (card == null)
            {
                return 0;
            }
            string expand = "";

            int name_len = card.FirstName == null ? 0 : card.FirstName.Length;
            if (name_len <= 0)
            {
                return 0;
            }
            int separator_len = separator.Length;
            if (0 < LineWidth && LineWidth < (nextColumn + name_len + separator_len))
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            string s = "";
            if (0 == nextColumn)
            {
                s = "";    // Args.Spaces 分のスペースを用意する
                s = s.PadLeft(spaces, ' ');
                expand += s;
                nextColumn += spaces;
            }
            expand += card.FirstName;
            nextColumn += name_len;

            if (!Status.EndsEntry)
            {
                expand += separator;
                nextColumn += separator_len;
            }
            if (return_pos && nextColumn != 0 && Status.ChangeNextPart)
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            buffer += expand;
            return expand.Length;
        }

        /// <summary>
        /// Uses the same layout as FuncSuffix for LastName; here a null separator counts as length
        /// 0 in the width check.
        /// </summary>
        int FuncLastName(MailAddressDetail card, MailAddressDetail prevCard, ref string buffer, int spaces, bool repeat, string separator, bool return_pos, ref int nextColumn)
        {
            if (card == null)
            {
                return 0;
            }
            string expand = "";

            int name_len = card.LastName == null ? 0 : card.LastName.Length;
            if (name_len <= 0)
            {
                return 0;
            }
            int separator_len = separator == null ? 0 : separator.Length;
            if (0 < LineWidth && LineWidth < (nextColumn + name_len + separator_len))
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            string s = "";
            if (0 == nextColumn)
            {
                s = "";    // Args.Spaces 分のスペースを用意する
                s = s.PadLeft(spaces, ' ');
                expand += s;
                nextColumn += spaces;
            }
            expand += card.LastName;
            nextColumn += name_len;

            if (!Status.EndsEntry)
            {
                expand += separator;
                nextColumn += separator_len;
            }
            if (return_pos && nextColumn != 0 && Status.ChangeNextPart)
            {
                expand += Environment.NewLine;
                nextColumn = 0;
            }
            buffer += expand;
            return expand.Length;
        }

        /// <summary>
        /// Writes spaces blanks, but only where the current line already has text and something has
        /// been written, so no line of the expansion starts with them. With no digits before 's',
        /// spaces is 0 and nothing is written.
        /// </summary>
        int FuncSpace(MailAddressDetail card, MailAddressDetail prevCard, ref string buffer, int spaces, bool repeat, string separator, bool return_pos, ref int nextColumn)
        {
            if (nextColumn == 0 || Status.ExpandLength == 0)
            {
                return 0;
            }
            if (card == null)
            {
                return 0;
            }
            string expand = "";
            expand = expand.PadLeft(spaces, ' ');
            nextColumn += spaces;
            buffer += expand;
            return expand.Length;
        }

        /// <summary>
        /// Ends the current line only when it has text and something has been written, so it adds
        /// no newline at the start of a line.
        /// </summary>
        int FuncCR(MailAddressDetail card, MailAddressDetail prevCard, ref string buffer, int spaces, bool repeat, string separator, bool return_pos, ref int nextColumn)
        {
            if (nextColumn == 0 || Status.ExpandLength == 0)
            {
                return 0;
            }
            if (card == null)
            {
                return 0;
            }
            string expand = Environment.NewLine;
            nextColumn = 0;
            buffer += expand;
            return expand.Length;
        }

        /// <summary>
        /// Restores the markers of this item's latest To and Cc expansions from its undo record,
        /// then removes the record. Returns true when the body was rewritten, and also when there
        /// are no records at all. Returns false when no record belongs to this item or an offset no
        /// longer fits the body.
        /// </summary>
        public bool UndoTemplate(ItemPropertyAccessor wrapper)
        {
            bool changed = false;
            bool isUndo = false;

            if (Saver == null || Saver.Count == 0)
            {
                return true;
            }

            string body = wrapper.Body;

            for (int i = Saver.Count - 1; 0 <= i; i--)
            {
                SaveTemplate data = Saver[i];

                if (data.ItemWrapper == wrapper)
                {
                    if (data.Cc != null && body != null)
                    {
                        // Cc is restored first, the reverse of ExchangeTemplate's order, so the To
                        // offsets, recorded before the Cc expansion, apply to the body they were
                        // taken from.
                        body = UndoTemplateMethod(body, data.Cc.Expander, data.Cc.Start, data.Cc.End);
                        changed |= (body != null);
                    }

                    if (data.To != null && body != null)
                    {
                        body = UndoTemplateMethod(body, data.To.Expander, data.To.Start, data.To.End);
                        changed |= (body != null);
                    }

                    // If either restore failed, the record is still dropped and the body is left
                    // unchanged.
                    if (body == null)
                    {
                        changed = false;
                    }

                    if (data.To != null)
                    {
                        data.To = null;
                    }
                    if (data.Cc != null)
                    {
                        data.Cc = null;
                    }
                    Saver.RemoveAt(i);
                    break;
                }
            }

            if (changed && body != null)
            {
                wrapper.Body = body;

                isUndo = true;
            }

            return isUndo;
        }

        /// <summary>
        /// Puts expander back in place of text[start..end). It returns null when either offset is
        /// past the end of the text.
        /// </summary>
        string UndoTemplateMethod(string text, string expander, int start, int end)
        {
            int size = text.Length;
            if (size < start || size < end)
            {
                return null;
            }

            // Example: text "X:AB;Y" with start 2, end 4 and expander "$t($n)" gives "X:$t($n);Y".
            string undoText = (text.Substring(0, start) + expander);
            undoText += text.Substring(end, size - end);

            return undoText;
        }

    }
}

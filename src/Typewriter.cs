using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Types a message out character by character, page by page. SetText takes the ruby markup out
/// of the message, wraps it into lines of at most max_characters_in_line characters (at a space
/// when the line has one) and groups max_lines lines into a page. The owner calls Update every
/// frame; the text shown so far goes to the callback given to SetText.
/// Ruby is written "｜base《ruby》"; RubyTextGenerator draws it over the base characters.
/// </summary>
public class Typewriter
{
    /// <summary>
    /// One ruby over a run of base characters. Positions are counted like CurrentCharacterCount:
    /// through the pages, with one extra step for each page break.
    /// </summary>
    public class RubyData
    {
        public string Ruby;
        /// <summary> Position of the first base character. </summary>
        public int Start;
        /// <summary> Number of base characters (line breaks between them included). </summary>
        public int Length;
        /// <summary> Position where the page of the base characters starts. </summary>
        public int PageStart;
        /// <summary> Position where the next page starts; int.MaxValue on the last page. </summary>
        public int PageLimit;

        /// <summary> Index of the first base character in the text of its page. </summary>
        public int IndexInPage { get { return Start - PageStart; } }
    }

    //========================================
    // 定数
    //========================================
    private const char RUBY_BEGIN = '｜';
    private const char RUBY_OPEN = '《';
    private const char RUBY_CLOSE = '》';
    private const float CHARACTERS_PER_SECOND = 30.0f;

    //========================================
    // 変数
    //========================================
    private List<string> mPages = new List<string>();
    /// <summary> Position of each page's first character, counted through the pages. </summary>
    private List<int> mPageStarts = new List<int>();
    private RubyData[] mRubyDatas = new RubyData[0];
    private int mPageIndex;
    private float mTypedCount;
    private int mShownCount;
    private Action<string> mUpdateTextCallback;

    //========================================
    // プロパティ
    //========================================
    /// <summary>
    /// The rubies of the whole message, for RubyTextGenerator.Setup.
    /// </summary>
    public RubyData[] ArrayRubyData
    {
        get { return mRubyDatas; }
    }

    /// <summary>
    /// Characters typed so far, counted through the pages with one step for each page break, so
    /// RubyTextGenerator can tell the page from it.
    /// </summary>
    public int CurrentCharacterCount
    {
        get { return (mPageStarts.Count > 0 ? mPageStarts[mPageIndex] : 0) + mShownCount; }
    }

    //========================================
    // publicメソッド
    //========================================
    /// <summary>
    /// Sets a new message and starts typing it from the first page. update_text_callback may be
    /// null.
    /// </summary>
    public void SetText(string text, int max_characters_in_line, int max_lines, Action<string> update_text_callback)
    {
        mUpdateTextCallback = update_text_callback;
        mPages.Clear();
        mPageStarts.Clear();
        mPageIndex = 0;
        mTypedCount = 0.0f;
        mShownCount = 0;

        // ルビタグを外す
        StringBuilder plain = new StringBuilder();
        List<int[]> ruby_ranges = new List<int[]>();
        List<string> rubies = new List<string>();
        RemoveRubyTags(text ?? string.Empty, plain, ruby_ranges, rubies);

        // 行に分ける（各行は元のテキストの文字番号の並び）
        List<List<int>> lines = WrapLines(plain.ToString(), max_characters_in_line);

        // ページに分ける
        int lines_per_page = Mathf.Max(1, max_lines);
        int[] page_of_char = new int[plain.Length];
        int[] index_in_page = new int[plain.Length];
        for (int i = 0; i < plain.Length; ++i)
        {
            page_of_char[i] = -1;
        }

        int page_start = 0;
        for (int first_line = 0; first_line < lines.Count; first_line += lines_per_page)
        {
            StringBuilder page = new StringBuilder();
            for (int l = first_line; l < lines.Count && l < first_line + lines_per_page; ++l)
            {
                if (l > first_line)
                {
                    page.Append('\n');
                }
                for (int c = 0; c < lines[l].Count; ++c)
                {
                    int char_index = lines[l][c];
                    page_of_char[char_index] = mPages.Count;
                    index_in_page[char_index] = page.Length;
                    page.Append(plain[char_index]);
                }
            }
            mPages.Add(page.ToString());
            mPageStarts.Add(page_start);
            page_start += page.Length + 1;
        }

        if (mPages.Count == 0)
        {
            mPages.Add(string.Empty);
            mPageStarts.Add(0);
        }

        // ルビの位置を決める
        List<RubyData> ruby_datas = new List<RubyData>();
        for (int i = 0; i < ruby_ranges.Count; ++i)
        {
            int first = ruby_ranges[i][0];
            int last = ruby_ranges[i][0] + ruby_ranges[i][1] - 1;
            if (ruby_ranges[i][1] <= 0 || page_of_char[first] < 0)
            {
                continue;
            }

            // Base characters carried over to the next page keep only the part on the first page.
            int page = page_of_char[first];
            while (last > first && page_of_char[last] != page)
            {
                --last;
            }

            RubyData data = new RubyData();
            data.Ruby = rubies[i];
            data.PageStart = mPageStarts[page];
            data.PageLimit = (page + 1 < mPageStarts.Count) ? mPageStarts[page + 1] : int.MaxValue;
            data.Start = data.PageStart + index_in_page[first];
            data.Length = index_in_page[last] - index_in_page[first] + 1;
            ruby_datas.Add(data);
        }
        mRubyDatas = ruby_datas.ToArray();
    }

    /// <summary>
    /// 文字送り
    /// </summary>
    public void Update()
    {
        if (IsCompletedInCurrentPage())
        {
            return;
        }

        mTypedCount += CHARACTERS_PER_SECOND * Time.deltaTime;
        int count = Mathf.Min(Mathf.FloorToInt(mTypedCount), mPages[mPageIndex].Length);
        if (count != mShownCount)
        {
            mShownCount = count;
            NotifyText();
        }
    }

    /// <summary>
    /// Shows the rest of the current page at once.
    /// </summary>
    public void TypeAtOnce()
    {
        mShownCount = mPages[mPageIndex].Length;
        mTypedCount = mShownCount;
        NotifyText();
    }

    /// <summary>
    /// Starts typing the next page; nothing happens on the last page.
    /// </summary>
    public void ToNextPage()
    {
        if (mPageIndex >= mPages.Count - 1)
        {
            return;
        }

        ++mPageIndex;
        mShownCount = 0;
        mTypedCount = 0.0f;
        NotifyText();
    }

    /// <summary>
    /// The whole text of the current page, as it looks when typed out.
    /// </summary>
    public string GetTextInCurrentPage()
    {
        return mPages.Count > 0 ? mPages[mPageIndex] : string.Empty;
    }

    public bool IsCompletedInCurrentPage()
    {
        return mPages.Count == 0 || mShownCount >= mPages[mPageIndex].Length;
    }

    /// <summary>
    /// True when the last page has been typed out.
    /// </summary>
    public bool IsCompleted()
    {
        return mPageIndex >= mPages.Count - 1 && IsCompletedInCurrentPage();
    }

    //========================================
    // privateメソッド
    //========================================
    private void NotifyText()
    {
        if (mUpdateTextCallback != null)
        {
            mUpdateTextCallback(mPages[mPageIndex].Substring(0, mShownCount));
        }
    }

    /// <summary>
    /// Copies text to plain without the ruby markup. Each ruby gives its base range in plain
    /// (start, length) and its reading. A "｜" without a following "《…》" stays as it is.
    /// </summary>
    private static void RemoveRubyTags(string text, StringBuilder plain, List<int[]> ruby_ranges, List<string> rubies)
    {
        int i = 0;
        while (i < text.Length)
        {
            if (text[i] == RUBY_BEGIN)
            {
                int open = text.IndexOf(RUBY_OPEN, i + 1);
                int close = (open < 0) ? -1 : text.IndexOf(RUBY_CLOSE, open + 1);
                if (close >= 0)
                {
                    string base_text = text.Substring(i + 1, open - i - 1);
                    ruby_ranges.Add(new int[] { plain.Length, base_text.Length });
                    rubies.Add(text.Substring(open + 1, close - open - 1));
                    plain.Append(base_text);
                    i = close + 1;
                    continue;
                }
            }

            plain.Append(text[i]);
            ++i;
        }
    }

    /// <summary>
    /// Splits plain into lines of character indexes. A line break in the text always ends a line;
    /// a longer line is broken at its last space (which is dropped) or, without one, after
    /// max_characters characters. max_characters of 0 or less leaves lines unbroken.
    /// </summary>
    private static List<List<int>> WrapLines(string plain, int max_characters)
    {
        List<List<int>> lines = new List<List<int>>();
        List<int> paragraph = new List<int>();
        for (int i = 0; i <= plain.Length; ++i)
        {
            if (i < plain.Length && plain[i] != '\n')
            {
                paragraph.Add(i);
                continue;
            }

            int start = 0;
            while (max_characters > 0 && paragraph.Count - start > max_characters)
            {
                int break_at = -1;
                for (int j = start + max_characters; j > start; --j)
                {
                    if (plain[paragraph[j]] == ' ')
                    {
                        break_at = j;
                        break;
                    }
                }

                if (break_at > start)
                {
                    lines.Add(paragraph.GetRange(start, break_at - start));
                    start = break_at + 1;
                }
                else
                {
                    lines.Add(paragraph.GetRange(start, max_characters));
                    start += max_characters;
                }
            }
            lines.Add(paragraph.GetRange(start, paragraph.Count - start));
            paragraph = new List<int>();
        }
        return lines;
    }
}

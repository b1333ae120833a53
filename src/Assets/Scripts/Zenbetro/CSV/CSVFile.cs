/*
 * Parses CSV text into rows of string fields and keeps only lines that have at least two
 * comma-separated fields and begin with a positive integer. Both Load overloads run the same loop,
 * one on a TextAsset's text and one on a raw string. Rows build up in Data across calls, so a
 * second Load appends to the first. Fields are split on every comma, with no handling of quotes.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class CSVFile
{
    private List<string[]> m_data = new List<string[]>();

    public List<string[]> Data
    {
        get { return m_data; }
    }

    /// <summary>
    /// テキストアセットファイルを読み込む。
    /// </summary>
    public void Load(TextAsset data)
    {
        string[] buff = data.text.Split('\n');

        // 1行ずつ分割化
        for (int i = 0; i < buff.Length; ++i)
        {
            // Removing carriage returns lets CRLF text work, so the last field of a line does not
            // keep a trailing '\r'.
            buff[i] = Regex.Replace(buff[i], "\r", string.Empty);

            // 1行の文字列を項目ごとに分割化
            string[] item = buff[i].Split(',');
            // Lines with a single field, including blank lines, are skipped here.
            if (item.Length > 1)
            {
                int temp = 0;
                // キーを取得
                if (int.TryParse(item[0], out temp) && temp > 0)
                {
                    // For example "3,a,b" is kept as {"3","a","b"}, while a header such as
                    // "id,name" or a line such as "0,x" is dropped; the key is stored as a string.
                    m_data.Add(item);
                }
            }
        }
    }

    public void Load(string text)
    {
        string[] buff = text.Split('\n');

        // 1行ずつ分割化
        for (int i = 0; i < buff.Length; ++i)
        {
            buff[i] = Regex.Replace(buff[i], "\r", string.Empty);

            // 1行の文字列を項目ごとに分割化
            string[] item = buff[i].Split(',');
            if (item.Length > 1)
            {
                int temp = 0;
                // キーを取得
                if (int.TryParse(item[0], out temp) && temp > 0)
                {
                    m_data.Add(item);
                }
            }
        }
    }
}

/*
 * Parses a CSV TextAsset into records keyed by each row's first cell, with every record mapping
 * the header's field names to that row's values. The constructor turns CRLF into LF, splits lines
 * on newlines and cells on plain commas, and stores every non-empty line, including the header. It
 * then removes the header's own entry. GetValue and GetRecord swallow lookup failures, returning
 * an empty string or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Data/CSVからCSVファイルを指定して頭だしを行ったり、任意のFieldの値を取得する機能を提供します。
/// 
/// new CSVReader(csvFileName)でコンストラクタ呼び出し
/// GetValue(key, field)で任意の値を返す
/// 
/// 設定できるCSVファイルのフォーマット
/// ”FieldA,FieldB"
/// "key1,a,b"
/// "key1,c,d"
/// のように1行目にfield1,field2の設定をもち, full-formatで記載する必要があります。"", も有効です。
/// 便宜上頭のFieldAはKey用のフィールド。2行目以降からデータは登録可能です。
/// </summary>
public class CSVReader
{
    public class CSVRecord : Dictionary<string,string>
    {
    }

    private Dictionary<string, CSVRecord> CSVData;

    public CSVReader(TextAsset CSVFile)
    {
        CSVData = new Dictionary<string, CSVRecord>();

        try
        {
            string textData = CSVFile.text;
            textData = textData.Replace("\r\n", "\n");
            // 行分割
            string[] lineArray = textData.Split('\n');
            int rowCount = lineArray.Length;

            // 1行目を分割してkey,fieldを判定
            string[] header = lineArray[0].Split(',');


            // Starting at row 0 stores the header row under its own first cell as well, which is
            // why that key is removed after the loop.
            for (int row = 0; row < rowCount; ++row)
            {
                // 空行は無視
                if (lineArray[row] == string.Empty)
                {
                    continue;
                }

                // There is no quote handling: a value containing a comma splits into two cells,
                // and a row with more cells than the header makes header[i] throw.
                string[] tokenLine = lineArray[row].Split(',');
                CSVRecord record = new CSVRecord();

                for (int i = 0; i < tokenLine.Length; ++i)
                {
                    record.Add(header[i], tokenLine[i]);
                }

                // データの登録
                CSVData.Add(tokenLine[0], record);
            }

            //ヘッダーを削除
            CSVData.Remove(header[0]);
        }
        catch (Exception)
        {
            Debug.Log("CSV Parse error : " + CSVFile.name);
            throw;
        }

    }

    public string GetValue(string key, string field)
    {
        string result = string.Empty;

        try
        {
            result = CSVData[key][field];
        }
        catch (Exception)
        {
        }

        return result;
    }

    public CSVRecord GetRecord(string key)
    {
        CSVRecord result = null;
        try
        {
            result = CSVData[key];
        }
        catch (Exception)
        {
        }
        return result;
    }

    public void Fetch(Action<Dictionary<string, string>> callback)
    {
        if (callback != null)
        {
            foreach (var key in CSVData.Keys)
            {
                callback(CSVData[key]);
            }
        }
    }

    public void InsertRecord(string StageID, CSVRecord record)
    {
        CSVData.Add(StageID, record);
    }
}

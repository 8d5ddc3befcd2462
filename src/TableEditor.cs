/*
 * Shows a runtime GUI that lists the .txt table files of a folder as buttons in a scroll view.
 * Start defaults the folder to StreamingAssets/Table/ and creates an empty list, so OnGUI can draw
 * before the first scan. The LoadAllTable button fills the list through
 * Utils_File.GetDirectoryAllFileInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


public class TableEditor : MonoBehaviour
{

    public string TableFolderPath;

    List<FileInfo> fileInfos;
    int ToolBarHigh = 100;
    int TableListOffset = 100;
    Rect LoadAllTableButton_Rect = new Rect(0, 0, 200, 100);
	public Vector2 scrollPosition = Vector2.zero;
    // Use this for initialization
    void Start ()
    {
	    if(TableFolderPath == null || TableFolderPath == string.Empty)
        {
            TableFolderPath = Application.streamingAssetsPath + "/Table/";

        }
        fileInfos = new List<FileInfo>();
    }
	
	void OnGUI()
    {
       if(GUI.Button(LoadAllTableButton_Rect, "LoadAllTable"))
        {
            fileInfos =  Utils_File.GetDirectoryAllFileInfo(TableFolderPath, new string[] { "*.txt" });

        }

        // The content height is 100 pixels per file, so 5 files give a 500-pixel list below the
        // 100-pixel toolbar.
        scrollPosition =  GUI.BeginScrollView(
		new Rect(0, ToolBarHigh, 200, Screen.height - ToolBarHigh),
		scrollPosition,
		new Rect(0, ToolBarHigh, 200, fileInfos.Count*TableListOffset));
        for (var i = 0; i < fileInfos.Count; i++)
        {
            string btnName = fileInfos[i].Name;
            // Button i sits at y = 100 + i*100, matching the content rect above.
            if(GUI.Button(new Rect(0, ToolBarHigh + i*TableListOffset, 200, TableListOffset), btnName))
            {
            }
        }
        GUI.EndScrollView();
    }

	public List<string[]> GetAllTableInfo(string path)
	{
		return null;
	}
}

/*
 * Turns a tab-separated table file into one JSON object string per data row, for JsonUtility to
 * deserialize into row classes. Read takes the column types from the second line and the field
 * names from the third, then hands each later row to AppendJson. AppendJson quotes string cells,
 * writes int and float cells raw, and sends every other type to TransGetTableTree.
 * TransGetTableTree rewrites cells tagged GEA, GHT, GHS or GMP into JSON arrays or objects built
 * from game types, calling BuildHighAction for each action entry, and returns untagged cells
 * unchanged.
 */
using UnityEngine;
using System.Text;

using System.Text.RegularExpressions;
using System.Linq;

public class ReadTable
{
    public static string[] Read(string path)
    {
		string[] allLines = Utils_File.ReadAllLinesAndDecode(path);

		// The first line is not used here. Line two holds a type per column and line three the
		// JSON key per column, both split on tabs so that column i of every row lines up with
		// types[i] and names[i].
		string[] types = allLines[1].Split('\t');
		string[] names = allLines[2].Split('\t');
		// Result slot i-3 belongs to file line i, so a file of 10 lines gives 7 slots; rows
		// skipped below stay null, and the dictionary loaders step over them.
		string[] values = new string[allLines.Length-3];
		for(int i = 3,len = allLines.Length;i<len;i++)
		{
			string[] rawValues = allLines[i].Split('\t');
			// A line of zero or one character counts as blank and is not converted.
			if(allLines[i].Length>1 && rawValues.Length > 0)
			{
				values[i-3] = AppendJson(types, names, rawValues);
			}
		}
		return values;
    }

	/// <summary>
	/// Builds one flat JSON object from columns 0 to names.Length-1. Example: types int,string,
	/// names ID,Name and cells 5 and Jo"e give {"ID":5,"Name":"Jo\"e"}.
	/// </summary>
	public static string AppendJson(string[] types,string[] names,string[] values){
		StringBuilder json = new StringBuilder();
		json.Append("{");
		for (int i = 0; i < names.Length; ++i)
		{
			string type = types[i];
			// A blank or whitespace-only cell writes no key, so JsonUtility leaves that field at
			// its default.
			if (string.IsNullOrEmpty(values[i]) || values[i].Trim().Length == 0)
			{
				continue;
			}
			//表格数据中输入null的数据跳过
			if(values[i] == "null")
				continue;


			// Comma only after a field already written, so skipped cells leave no stray comma.
			if (json.Length > 1)
			{
				json.Append(",");
			}
			// Opens the key's quote; each case below writes the name and closes it.
			json.Append("\"");
			switch (type)
			{                        
			case "string":
				// A quote or backslash in the cell is escaped so the JSON stays whole.
				json.Append(names[i] + "\":\"" + values[i].Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
				break;		
			// The cell text goes out unquoted exactly as typed, so it must already be a valid JSON
			// number.
			case "int":
				json.Append(names[i] + "\":" + values[i]);
				break;
			case "float":
				json.Append(names[i] + "\":" + values[i]);
				break;
			// Any other type, such as an array, passes through TransGetTableTree; a cell without a
			// tag comes back as-is, so it must already be JSON such as [1,2,3].
			default:
				json.Append(names[i] + "\":" + TransGetTableTree(values[i]));
				break;
			}
		}
		json.Append("}");
		return json.ToString();
	} 

	/// <summary>
	/// The tag is found with Contains, and each branch drops the first three characters, which
	/// removes the tag when it leads the cell. Tags are tried in the order GEA, GHT, GHS, GMP, and
	/// the first one found wins.
	/// </summary>
	public static string TransGetTableTree(string value){
		string returnStr = value;
		//开始转换树形结构

		if (value.Contains("GEA"))
		{
			// Each '|'-separated action holds, between its outer brackets, a probability_type pair
			// followed by '&'-separated HighAction entries; the result is a JSON array of
			// EnemyAction objects.
			string valueStr = value.Substring(3, value.Length - 3);
			string[] actions = valueStr.Split('|');
			StringBuilder EnemyActionSb = new StringBuilder();

			for (int i = 0; i < actions.Length; i++)
			{
				EnemyAction tempEnemyAction = new EnemyAction();
				// The greedy single-line pattern takes everything between the first '[' and the
				// last ']', so inner brackets stay inside the match.
				string actionStr = Regex.Match(actions[i], @"(?is)(?<=\[)(.*)(?=\])").Value;
				string[] actionValues = actionStr.Split('&');

				// With "1_3" the probability is 1 and actionType is 3; without an underscore,
				// actionType keeps its default.
				string[] probabilityAndType = actionValues[0].Split('_');//1_3
				tempEnemyAction.ActionProbability = Utils_Mathf.StrToInt(probabilityAndType[0]);
				if(probabilityAndType.Length > 1)
					tempEnemyAction.actionType = Utils_Mathf.StrToInt(probabilityAndType[1]);

				// The first '&' part held the probability, so there is one HighAction per
				// remaining part; for example, "[1_3&a&b]" gives two.
				HighAction[] tempActions = new HighAction[actionValues.Length - 1];

				for (int j = 0; j < actionValues.Length - 1; j++)
				{
					string[] secondLevels = actionValues[j + 1].Split(',');
					tempActions[j] = BuildHighAction(secondLevels);
				}
				tempEnemyAction.TurnActions = tempActions;
				// The first element opens the array and later ones are comma-prefixed; the closing
				// bracket is added after the loop.
				if (i > 0)
				{
					EnemyActionSb.Append("," + JsonUtility.ToJson(tempEnemyAction));
				}
				else
				{
					EnemyActionSb.Append('[');
					EnemyActionSb.Append(JsonUtility.ToJson(tempEnemyAction));
				}
			}
			EnemyActionSb.Append("]");

			returnStr = EnemyActionSb.ToString();

		}
		else if (value.Contains("GHT"))
		{
			string valueStr = value.Substring(3, value.Length - 3);
			string[] actions = valueStr.Split('|');
			HighActionTree actionTree = new HighActionTree();
			// The first '|' segment is handed to JsonUtility as a Determine; the later segments
			// fill the action arrays.
			actionTree.Determine = JsonUtility.FromJson<Determine>(actions[0]);//4_50&0.5~888,1,1,2_1,1&null|
			for (int i = 1; i < actions.Length; i++)
			{
				string actionStr = Regex.Match(actions[i], @"(?is)(?<=\[)(.*)(?=\])").Value;
				string[] actionValues = actionStr.Split('&');
				HighAction[] tempActions = new HighAction[actionValues.Length];

				for (int j = 0; j < actionValues.Length; j++)
				{
					string[] secondLevels = actionValues[j].Split(',');
					tempActions[j] = BuildHighAction(secondLevels);
				}
				// Segment 1 fills middleActions1; every later segment is assigned to
				// middleActions2, so the last of them is what remains.
				if (i == 1)
				{
					actionTree.middleActions1 = tempActions;
				}
				else
				{
					actionTree.middleActions2 = tempActions;
				}
			}
			returnStr =  JsonUtility.ToJson(actionTree);
		}
		else if (value.Contains("GHS"))
		{
			value = value.Substring(3, value.Length - 3);
			//1,2,3|2,3,1
			string actionStr = Regex.Match(value, @"(?is)(?<=\[)(.*)(?=\])").Value;
			// One bracketed list of '&'-separated HighAction entries; for example, "GHS[1,2&3,4]"
			// becomes a two-element JSON array.
			string[] actions = actionStr.Split('&');
			StringBuilder actionSb = new StringBuilder();
			for (int i = 0; i < actions.Length; i++)
			{
				string[] tempValues = actions[i].Split(',');
				HighAction action = BuildHighAction(tempValues);
				if (i > 0)
				{
					actionSb.Append("," + JsonUtility.ToJson(action));
				}
				else
				{
					actionSb.Append('[');
					actionSb.Append(JsonUtility.ToJson(action));
				}
			}
			actionSb.Append("]");

			returnStr = actionSb.ToString();
		}
		else if (value.Contains("GMP")) {
			value = value.Substring(3, value.Length - 3);
			//1,2,3|2,3,1
			string actionStr = Regex.Match(value, @"(?is)(?<=\[)(.*)(?=\])").Value;
			// Layers are split on '|' and check points within a layer on '&'. Layer index i, and
			// each check point's (i, j), are passed to their constructors.
			string[] layers = actionStr.Split('|');
			StringBuilder layerSb = new StringBuilder();

			for (int i = 0; i < layers.Length; i++)
			{
				Layer layer = new Layer(i, 0);
				string[] actions = layers[i].Split('&');
				layer.m_CheckPoints = new CheckPoint[actions.Length];

				for (int j = 0; j < actions.Length; j++)
				{
					CheckPoint checkPoint = new CheckPoint(i, j);
					string[] tempValues = actions[j].Split(',');//0,4,1,，2
					// Every check-point field goes through int.Parse, which throws on empty or
					// non-numeric text. Example: "0,4,1,2,5" gives type 0, prefabType 4,
					// actionPoint 1 and connectPointIndexs [2,5].
					int[] ints = new int[tempValues.Length];
					for (int k = 0; k < tempValues.Length; k++)
					{
						ints[k] = int.Parse(tempValues[k]);
					}
					checkPoint.type = ints[0];
					checkPoint.prefabType = ints[1];
					checkPoint.actionPoint = ints[2];

					// With exactly three numbers, connectPointIndexs is not assigned and keeps its
					// default.
					if (ints.Length > 3)
					{
						checkPoint.connectPointIndexs = new int[ints.Length - 3];
						checkPoint.connectPointIndexs = ints.Skip(3).Take(checkPoint.connectPointIndexs.Length).ToArray();
					}


					layer.m_CheckPoints[j] = checkPoint;
				}

				if (i > 0)
				{
					layerSb.Append("," + JsonUtility.ToJson(layer));
				}
				else
				{
					layerSb.Append('[');
					layerSb.Append(JsonUtility.ToJson(layer));
				}
			}
			layerSb.Append("]");

			returnStr = layerSb.ToString();
		}
		return returnStr;
	}

	/// <summary>
	/// Field 0 is the int key passed to HighActionDictionary.GetNewParam. Fields 1 to 7 each
	/// override the returned action only when present and not the literal text "null", so a short
	/// or partly "null" list keeps the defaults.
	/// </summary>
	public static HighAction BuildHighAction(string[] values)
	{
		HighAction action = HighActionDictionary.GetNewParam(int.Parse(values[0]));
		//1_1_1_1,1,1,102_s_s_s_142&null&0.5&null&0&bp01&
		if(values.Length > 1 && values[1] != null && values[1] != "null")
			action.PreBuffDuration = values[1];
		if(values.Length > 2 && values[2] != null && values[2] != "null")
			action.PreActionWorkTime = values[2];
		if(values.Length > 3 && values[3] != null && values[3] != "null")
			action.ActionTarget = int.Parse(values[3]);
		if(values.Length > 4 && values[4] != null && values[4] != "null")
			action.BaseAction1[0].values = values[4].Split('!');
		if(values.Length > 5 && values[5] != null && values[5] != "null")
			action.BaseAction2[0].values = values[5].Split('!');
		if(values.Length > 6 && values[6] != null && values[6] != "null")
			action.BuffTarget = int.Parse(values[6]);
		if(values.Length > 7 && values[7] != null && values[7] != "null")
			action.TargetVfx = values[7];

		return action;
	}
}

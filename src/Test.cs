/*
 * Builds a sample mode configuration in code: one NORMAL mode with two four-level sections. It
 * serializes the configuration with JsonUtility and writes it to Assets/Resources/config.txt.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class Test
{
	public static void test ()
	{
		ModeConfigs modeConfigs = new ModeConfigs ();
		modeConfigs.configs = new List<ModeConfig> ();
		ModeConfig modeConfig = new ModeConfig ();
		modeConfig.mode = "NORMAL";
		LevelConfig levelConfig = new LevelConfig ();
		levelConfig.sections = new List<Section> ();
		Section section = new Section ();
		section.name = "新手A";
		section.file = "new1";
		section.levelCount = 4;
		section.url = "http://www.baidu.com";
		section.id = "1";
		section.version = 1;
		levelConfig.sections.Add (section);
		Section section2 = new Section ();
		section2.name = "常规A";
		section2.file = "normal1";
		section2.levelCount = 4;
		section2.url = "http://www.baidu.com";
		section2.id = "1";
		section2.version = 1;
		levelConfig.sections.Add (section2);
		modeConfig.levelConfig = levelConfig;
		modeConfigs.configs.Add (modeConfig);
		// The path is relative to the working directory, so it reaches the project only when run
		// from the project root. Passing false overwrites the file instead of appending, and the
		// text is written as UTF-8.
		TextWriter textWriter = new StreamWriter ("Assets/Resources/config.txt", false, Encoding.UTF8);
		textWriter.Write (JsonUtility.ToJson (modeConfigs) + "\n");
		textWriter.Flush ();
		textWriter.Close ();
		Debug.LogError ("测试数据生成完毕");
	}
}

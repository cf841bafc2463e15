using System.IO;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	[Fact]
	public void Scratch()
	{
		StreamWriter log = new StreamWriter("/tmp/h16/log.txt");
		Debug.LogWriter = s => { if (!s.StartsWith("FX NOT FOUND")) log.WriteLine("[" + Time.time.ToString("F2") + "] " + s); };
		try
		{
			Start("Soccer Tutorial");
			foreach (string line in File.ReadAllLines("/tmp/h16/input.txt"))
			{
				log.WriteLine("> " + line);
				if (line.StartsWith("!axis ")) { string[] w = line.Split(' '); Rewired.ReInput.SetAxis(0, w[1].Replace('_', ' '), float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture)); } else
				Input(line);
				SimpleGameManager g = SimpleGameManager.Instance;
				if (g != null && g.StateMachineInitialized())
				{
					log.WriteLine("# t " + Time.time.ToString("F2") + "/" + Time.unscaledTime.ToString("F2") + " ts " + Time.timeScale + " state " + g.CurrentState + " sign '" + TutorialManager.instance.signText.text + "' talk '" + g.GetComponentInChildren<GameManagerState_TutorialTalk>().text.text + "' ball " + g.Ball.transform.position + " " + g.Ball.CurrentState + " drib " + g.Ball.Dribbler);
					if (g.players != null && line.StartsWith("#"))
						for (int t = 0; t < 2; t++) foreach (var p in g.players[t]) if (p != null && p.Iidd == 1) log.WriteLine("#   " + t + "/" + p.Iidd + " " + p.transform.position + " " + p.CurrentState + " v " + p.Rb.velocity + " act " + p.gameObject.activeInHierarchy);
				}
			}
		}
		finally { log.Close(); }
	}
}

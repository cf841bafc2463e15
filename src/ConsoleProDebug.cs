/*
 * Appends a CPAPI command line to Unity log messages; Watch("hp", "10") logs "hp : 10" followed by
 * a Watch command naming "hp".
 */
using UnityEngine;

public static class ConsoleProDebug
{
  public static void Clear()
  {
  }

  public static void LogToFilter(string inLog, string inFilterName)
  {
    Debug.Log( inLog + "\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"" + inFilterName + "\"}");
  }

  public static void Watch(string inName, string inValue)
  {
    Debug.Log( inName + " : " + inValue + "\nCPAPI:{\"cmd\":\"Watch\" \"name\":\"" + inName + "\"}");
  }
}

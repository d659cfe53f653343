using UnityEngine;

/// <summary>
/// 共通処理
/// </summary>
public static class Common
{
	/// <summary>
	/// セーブデータを置くフォルダのパス(末尾に区切り文字)
	/// </summary>
	public static string GetDocumentPath()
	{
		return Application.persistentDataPath + "/";
	}
}

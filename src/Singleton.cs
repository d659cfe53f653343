using UnityEngine;

/// <summary>
/// シングルトンの基底クラス
/// Instance is the live component of type T in the scene, found on first use.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// インスタンス
	/// </summary>
	private static T mInstance;

	/// <summary>
	/// インスタンスの取得
	/// </summary>
	public static T Instance
	{
		get
		{
			// A destroyed instance reads as false, so a new scene finds its own component.
			if (!mInstance)
			{
				mInstance = FindObjectOfType<T>();
			}
			return mInstance;
		}
	}
}

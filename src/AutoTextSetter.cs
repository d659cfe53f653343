using UnityEngine;
using TMPro;

/// <summary>
/// テキストファイルの行を端末の言語でテキストに設定する
/// </summary>
public class AutoTextSetter : MonoBehaviour
{
	/// <summary>
	/// テキストファイル(fileName_jp / fileName_en)のindex行目を同じオブジェクトのテキストに設定
	/// </summary>
	public void setTextFileName(string fileName, int index)
	{
		string _fileName = fileName;
		if (Application.systemLanguage == SystemLanguage.Japanese) {   // 端末
			_fileName += "_jp";
		}
		else {
			_fileName += "_en";
		}

		var _textAsset = Resources.Load(_fileName) as TextAsset;
		string[] _lines = _textAsset.text.Split('\n');
		GetComponent<TextMeshProUGUI>().text = _lines[index].TrimEnd('\r');
	}
}

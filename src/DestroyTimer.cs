using UnityEngine;

public class DestroyTimer : MonoBehaviour
{
	/// <summary>
	/// The inner two-argument call reaches Object.Destroy, not this method.
	/// </summary>
	public void Destroy (float time)
	{
		// このスクリプトが設定されたゲームオブジェクトを破壊する関数
		// Destroy ( Object obj, float t = 0.0F ) ... 0.0Fで即時破壊される。その時間を指定している
		Destroy (gameObject, time);
	}
}

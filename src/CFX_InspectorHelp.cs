using UnityEngine;

#pragma warning disable 0219
#pragma warning disable 0414 

public class CFX_InspectorHelp : MonoBehaviour
{
	public bool Locked;
	public string Title;
	
	#if UNITY_EDITOR
		[Multiline(10)]
	#endif
	public string HelpText;
	public int MsgType;
	
	[ContextMenu("Unlock editing")]
	void Unlock()
	{
		Locked = false;
	}
}

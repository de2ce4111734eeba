// Stand-in for Easy Touch Controls' button: only whether it is shown.
using UnityEngine;

public class ETCButton : MonoBehaviour
{
	public bool visible = true;
}

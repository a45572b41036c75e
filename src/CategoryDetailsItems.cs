using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the parts of one store item button that StoreManager fills; holds no logic of its own.
/// </summary>
public class CategoryDetailsItems : MonoBehaviour {

	public Text Model_Name;
	public Text Model_Category;
	public Image ThumbNail;
	/// <summary>
	/// "FREE", "INSTALLED" or "UPDATE".
	/// </summary>
	public Text Status;
	public Image Status_Image;
}

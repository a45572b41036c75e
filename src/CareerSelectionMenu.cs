using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Career: the chapters of the career catalogue. The chosen one is Game.chapter; Next leads to its
/// levels.
/// </summary>
public class CareerSelectionMenu : SelectionMenu {

	public RectTransform ourAwesomeList;
	/// <summary>
	/// Its Text shows the experience points earned so far.
	/// </summary>
	public Transform progressParent;
	/// <summary>
	/// Its Text shows the chosen chapter.
	/// </summary>
	public Transform careerDeets;

	public override void Init()
	{
		backMenu = MenuType.mainMenu;
		nextMenu = MenuType.careerLevelSelection;
		TopBarItems();
		BottomBarItems("CAREER");
		progressParent.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("ExperiencePoints");
		ChapterClass[] chapters = MenuITS.allAssetManager.Infos[(int)AssetBundleType.chapter].GetComponent<CareerInfo>().chapterClass;
		for (int i = 0; i < chapters.Length; i++)
		{
			int id = i;
			AddButton(chapters[i].chapter_name, ourAwesomeList, () => ButtonClicked(id));
		}
		ButtonClicked(Game.chapter);
	}

	public void ButtonClicked(int index)
	{
		ChapterClass chapter = MenuITS.allAssetManager.Infos[(int)AssetBundleType.chapter].GetComponent<CareerInfo>().chapterClass[index];
		Highlight(index);
		Game.chapter = index;
		careerDeets.GetComponent<Text>().text = chapter.chapter_name + "\n" + chapter.description;
		NextButton("Next", index, chapter.GetComponent<AssetBundleClass>());
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The routes a chosen journey still lacks, set by RouteSelectionMenu before it draws this screen;
/// each opens its page in the store, whose back returns here.
/// </summary>
public class DownloadList : SelectionMenu {

	public List<AssetBundleClass> assetsList = new List<AssetBundleClass>();
	public Transform assetsParent;

	public override void Init()
	{
		// Back is fixed, as previousMenu holds a store page after coming back from the store.
		backMenu = MenuType.routeSelection;
		TopBarItems();
		BottomBarItems("DOWNLOADS");
		for (int i = 0; i < assetsList.Count; i++)
		{
			int id = i;
			AssetBundleClass asset = assetsList[i];
			AddButton(asset.GetComponent<RouteClass>().name, assetsParent, () => Download(id, asset));
		}
	}
}

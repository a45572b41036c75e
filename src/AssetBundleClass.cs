/*
 * Inspector-editable record for one downloadable asset bundle: its id, type, versions, server and
 * local links, size, thumbnail and description.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AssetBundleClass : MonoBehaviour {

	public DownloadState downloadState;
	public AssetBundleType assetType;

	public int id;
	public int version;
	public int supported_bundle_version;
	public string server_link;
	public string local_link;
	public string asset_name;
	public bool isThumbnail;
	public Sprite ThumbnailImage;
	public float file_size;
	[TextArea]
	public string description;
}

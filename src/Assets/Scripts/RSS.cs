/*
 * Downloads the feed at URL when the component starts and parses each /rss/channel/item into
 * Items, with title, description and link. It compares the first item's title with the title
 * stored under "RSSSeen_" plus this object's name to set HasUpdated, and a Notify feed copies that
 * item into NotifyTitle and NotifyText. Build lays the items out as rows under Panel, stores the
 * first title as seen and clears HasUpdated; Clear destroys the rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class RSS : MonoBehaviour {
	public class Item {
		public string Title;
		public string Description;
		public string Link;
	}
	
	public string URL;
	public GameObject Panel;
	public float RowSpacing = 60f;
	public bool Notify;	//the feed whose news the menu's notice shows
	public bool HasUpdated;
	public bool UnableToConnect;
	public List<Item> Items = new List<Item>();
	private List<GameObject> Rows = new List<GameObject>();
	
	public void Start() {
		StartCoroutine(Fetch());
	}
	
	private IEnumerator Fetch() {
		UnableToConnect = false;
		// Items is emptied before the request, so a failed download or unparsable reply leaves it
		// empty rather than stale.
		Items.Clear();
		WWW www = new WWW(URL);
		yield return www;
		if(!string.IsNullOrEmpty(www.error)) {
			Debug.Log("RSS " + name + ": unable to connect: " + www.error);
			UnableToConnect = true;
			yield break;
		}
		XmlDocument doc = new XmlDocument();
		try {
			doc.LoadXml(www.text);
		} catch(XmlException) {
			UnableToConnect = true;
			yield break;
		}
		// Only item elements directly under rss/channel are read, so a feed shaped any other way
		// yields no items and HasUpdated stays false.
		foreach(XmlNode node in doc.SelectNodes("/rss/channel/item")) {
			Item item = new Item();
			item.Title = Field(node, "title");
			item.Description = Field(node, "description");
			item.Link = Field(node, "link");
			Items.Add(item);
		}
		HasUpdated = Items.Count > 0 && Items[0].Title != PlayerPrefs.GetString("RSSSeen_" + name);
		if(HasUpdated && Notify) {
			PlayerPrefs.SetString("NotifyTitle", Items[0].Title);
			PlayerPrefs.SetString("NotifyText", Items[0].Description);
		}
	}
	
	private string Field(XmlNode node, string field) {
		XmlNode n = node.SelectSingleNode(field);
		// A missing element gives an empty string rather than null.
		return n == null ? string.Empty : n.InnerText.Trim();
	}
	
	public void Build() {
		Clear();
		for(int i = 0; i < Items.Count; i++) {
			GameObject row = new GameObject("Item_" + i);
			row.transform.parent = Panel.transform;
			// Rows stack downwards from the panel's origin, e.g. the third item (i = 2) sits at y
			// = -120 with the default spacing.
			row.transform.localPosition = new Vector3(0f, -i * RowSpacing, 0f);
			row.AddComponent<SpriteText>().Text = Items[i].Title + "\n" + Items[i].Description;
			Rows.Add(row);
		}
		if(Items.Count > 0) {
			PlayerPrefs.SetString("RSSSeen_" + name, Items[0].Title);
		}
		HasUpdated = false;
	}
	
	public void Clear() {
		foreach(GameObject row in Rows) {
			Destroy(row);
		}
		Rows.Clear();
	}
}

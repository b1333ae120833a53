/*
 * Shows the character list as a grid of InvenChar cells, built from the character table and
 * ordered by shopOrder, and equips an owned character when its cell is tapped. InitInvenChar
 * builds or refreshes the cells on enable, on Reload, when the page is shown and after each equip.
 * OnClickedInvenChar sets UserData.charId and marks the page modified. When another page is shown,
 * that change is saved locally and to the server.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// PageChar : the characters through InvenChar, as PageSkill lists the skills;
// a tap selects one and equips it when it is owned
//------------------------------------------------------------------------------
public class PageChar : PageListPage
{
	public GameObject m_prefabInvenChar;
	public GameObject m_parentInvenChar;
	public UIScrollView m_goScrollView;
	/// <summary>
	/// Cells are created once and kept, so later rebuilds reuse them and hide the extras.
	/// </summary>
	private List<InvenChar> m_invenChar = new List<InvenChar>();

	private bool m_isModified = false;

	void OnEnable() {
		InitInvenChar();
	}

	public override void Reload() {
		base.Reload();

		InitInvenChar();
	}

	public override void SetPageMyself(bool myself)
	{
		base.SetPageMyself(myself);

		if(myself) {
			// characters may have come from the shop's gacha
			InitInvenChar();
		}
		else if(m_isModified) {
			// The page's flag is cleared below even when this is false, so no save happens for
			// that visit.
			if(UserData.Inst.isModifiedNormal) {
				UserData.Inst.Save();
				UserData.Inst.SaveToServer();
			}

			m_isModified = false;
		}

		OnClickedInvenChar(false, 0);
	}

	// the characters by shop order, then empty cells up to the end of the next line
	private void InitInvenChar() {
		SortedList<int, CSVCharInfo> sorted = new SortedList<int, CSVCharInfo>();
		// The list is keyed by shopOrder, so two characters with the same shopOrder make Add
		// throw.
		foreach(KeyValuePair<int, CSVCharInfo> pair in CSVManager.Inst.charInfoCharOnly) {
			sorted.Add(pair.Value.shopOrder, pair.Value);
		}
		IList<CSVCharInfo> list = sorted.Values;

		UIGrid goGrid = m_parentInvenChar.GetComponent<UIGrid>();
		// Rounds the characters up to full rows and adds one more row. With 7 characters and 4 per
		// line this gives 2*4+4 = 12 cells, 5 of them empty.
		int count = Mathf.CeilToInt((float)list.Count / goGrid.maxPerLine) * goGrid.maxPerLine + goGrid.maxPerLine;
		// Runs over the larger of the needed count and the existing cells, so cells past count are
		// reset to empty and hidden rather than destroyed.
		for(int i = 0; i < Mathf.Max(count, m_invenChar.Count); ++i) {
			if(i >= m_invenChar.Count) {
				InvenChar newInvenChar = NGUITools.AddChild(m_parentInvenChar, m_prefabInvenChar).GetComponent<InvenChar>();
				m_invenChar.Add(newInvenChar);

				// A drag that starts on the cell scrolls the vertical scroll view.
				UIDragScrollViewDouble scrollView = newInvenChar.goCollider.gameObject.AddComponent<UIDragScrollViewDouble>();
				scrollView.scrollViewVertical = m_goScrollView;
			}

			if(i < list.Count) {
				m_invenChar[i].Init(UserData.Inst.inven.GetInvenCharStatus(list[i].key), list[i], this);
			}
			else {
				m_invenChar[i].Init(Const.InvenCharStatus.Empty, null, this);
			}
			m_invenChar[i].gameObject.SetActive(i < count);
		}

		goGrid.repositionNow = true;
	}

	public void OnClickedInvenChar(bool select, int key) {
		// Only owned characters are equipped; the rebuild refreshes every cell's status from the
		// inventory.
		if(select && UserData.Inst.inven.GetInvenCharStatus(key) == Const.InvenCharStatus.Purchased) {
			UserData.Inst.charId = key;
			m_isModified = true;
			InitInvenChar();
		}

		// Only the cell whose character key matches is highlighted; select false clears every
		// highlight, as SetPageMyself does.
		for(int i = 0; i < m_invenChar.Count; ++i) {
			m_invenChar[i].SetSelect(select && m_invenChar[i].csv != null && m_invenChar[i].csv.key == key);
		}
	}
}

/*
 * Builds a server selection panel. Init fills a grid with one list item per server group from the
 * network client and passes this controller to each item. It then loads a separate item for the
 * current server group into its own cell, and sets localized titles last. ArrangeList later
 * reorders the cells created by Init by ascending ping time and repositions the grid, so Init must
 * run first.
 */
using System.Collections.Generic;
using UnityEngine;
using CALRERO;

public class ServerListControl : MonoBehaviour {
    public delegate void OnItemSelectedDelegate(int index);

    public GameObject RootPanel;
    public GameObject CurrentServerCell;
    public GameObject ServerListGrid;

    private UILabel uiTitle;
    private UILabel uiCurrentServerTitle;
    private UILabel uiServerListTitle;

    /// <summary>
    /// Finds three labels by child path under RootPanel and sets their localized text.
    /// </summary>
    private void InitString() {
        uiTitle = RootPanel.GetChildComponent<UILabel>("Title");
        uiCurrentServerTitle = RootPanel.GetChildComponent<UILabel>("CurrentServer/Label");
        uiServerListTitle = RootPanel.GetChildComponent<UILabel>("ServerList/Label");
        uiTitle.UILabel_Text(Data.GetString_UI("STRING_UI_SERVERSELEC_004"));
        uiCurrentServerTitle.UILabel_Text(Data.GetString_UI("STRING_UI_SERVERSELEC_009"));
        uiServerListTitle.UILabel_Text(Data.GetString_UI("STRING_UI_SERVERSELEC_010"));
    }

    public OnItemSelectedDelegate onItemSelected;

    private List<GameObject> serverListCells;

    public void Init(int serverGroupId) {
        List<ServerData> serverGroupList = NetClient.GetInstance().ServerGroupList;
        AddItem add = ServerListGrid.GetComponent<AddItem>();
        // ItemCount is set before SetItem so one cell is created per server group; the loop below
        // assumes the returned list has at least that many cells.
        add.ItemCount = serverGroupList.Count;
        serverListCells = add.SetItem("UI/UI_ServerListItem", Vector3.one);
        ServerListGrid.GetComponent<UIGrid>().Reposition();

        for (int i=0; i<serverGroupList.Count; i++) {
            serverListCells[i].GetComponent<ServerListItemControl>().Init(this, serverGroupList[i]);
        }

        ServerData currentServer = NetClient.GetInstance().FindServerGroup(serverGroupId);
        // The current server's item is its own instance, parented to CurrentServerCell and reset
        // to local origin and unit scale.
        GameObject go = (GameObject)ResManager.Instance.Load("UI/UI_ServerListItem");
        go.transform.parent = CurrentServerCell.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.GetComponent<ServerListItemControl>().Init(this, currentServer);
        // When no group matches serverGroupId, the item is still initialized with null and then
        // hidden.
        if (currentServer == null) {
            go.SetActive(false);
        }
        BackButtonHandler backButtonHandler = this.GetComponent<BackButtonHandler>();
        if (backButtonHandler) {
            backButtonHandler.BackButton = go.GetComponent<UIButton>();
        }
        InitString();
    }

    public void ArrangeList() {
        // Sorts lowest ping first; equal pings compare as 0, and List.Sort is unstable, so their
        // relative order may change.
        serverListCells.Sort((GameObject a, GameObject b) =>{
            ServerListItemControl aControl = a.GetComponent<ServerListItemControl>();
            ServerListItemControl bControl = b.GetComponent<ServerListItemControl>();
            if (aControl.pingTime < bControl.pingTime)
                return -1;
            else if (bControl.pingTime < aControl.pingTime)
                return 1;
            else
                return 0;
        });
        // Sibling indices are updated so the hierarchy order matches the sorted list before the
        // grid repositions.
        for (int i=0; i<serverListCells.Count; i++) {
            serverListCells[i].transform.SetSiblingIndex(i);
        }
        ServerListGrid.GetComponent<UIGrid>().Reposition();
    }
}

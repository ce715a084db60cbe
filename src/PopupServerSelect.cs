/*
 * Rebuilds a scrolling list of servers each time the popup gains focus. Old rows are destroyed,
 * and one new row is created for each entry in Info._dictServers, stacked downward and bound to
 * that entry's key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupServerSelect : GUIPage
{
    float fPosY;
    UIScrollView m_uiScrollView;
    float fItemHeight = 130f;
    List<ServerListItem> mListServerListItem = new List<ServerListItem>();

    private void Awake()
    {
        Info.puServerSelect = this;

        Transform trServerList = this.transform.FindChild("ServerList");
        Transform trDraggablePanel = trServerList.FindChild("DraggablePanel");
        m_uiScrollView = Any.GetChild<UIScrollView>(trDraggablePanel, "UIDraggablePanel");
    }

    public override void OnFocus()
    {
        base.OnFocus();
        RefreshList();
    }

    public void RefreshList()
    {
           if (!gameObject.activeSelf)
               return;

        mListServerListItem.Clear();

        // Object.Destroy takes effect at the end of the frame, so childCount does not shrink while
        // this loop runs.
        for(int i=0; i < m_uiScrollView.transform.childCount ; i++)
            UnityEngine.Object.Destroy(m_uiScrollView.transform.GetChild(i).gameObject);

        // With a 600-high panel this is 300 - 65 = 235; rows are 134 apart (the row height plus a
        // 4-unit gap), so row 2 sits at -33.
        fPosY = (m_uiScrollView.GetComponent<UIPanel>().height / 2.0f) - ((fItemHeight ) / 2.0f);
        int nIndex = 0;
        IDictionaryEnumerator dictEnum = (IDictionaryEnumerator)Info._dictServers.GetEnumerator();
        dictEnum.Reset();
        while(dictEnum.MoveNext())
        {
            if( nIndex >= mListServerListItem.Count)
            {
                GameObject goItem = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("ServerListItem"));
                goItem.name = "{index:" + nIndex + "}";
                goItem.transform.parent = m_uiScrollView.transform;
                goItem.transform.localPosition = new Vector3(0, fPosY - (fItemHeight + 4.0f) * nIndex, 0);
                // The drag component lets a drag on a row scroll the list.
                UIDragScrollView dragScrollView = goItem.AddComponent< UIDragScrollView>();
                dragScrollView.scrollView = m_uiScrollView;
                mListServerListItem.Add( goItem.GetComponent<ServerListItem>());
            }
            // The key is unboxed to byte, so an entry keyed by any other type throws
            // InvalidCastException.
            mListServerListItem[nIndex].SetEvent((byte)dictEnum.Key) ;
            nIndex++;
        }
    }
}

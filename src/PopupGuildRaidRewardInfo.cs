/*
 * Lays out one reward frame per entry in JData.Guild.m_dictGuildInfo, in two columns, and passes
 * each frame its 1-based index.
 */
using UnityEngine;

public class PopupGuildRaidRewardInfo : GUIPage
{
    void Awake()
    {
        InitData();
    }

    private void InitData()
    {
        float[] aPosX = new float[] { -530.0f, 130.0f };
        float posY = 635.0f-325.0f;
        float marginY = -90.0f;
        int max = 8;
        int cnt = JData.Guild.m_dictGuildInfo.Count;
        for (int i = 1; i <= cnt; ++i)
        {
            GameObject go = GUIMgr.single.Create(
                ContainerSys.GUIContainer.single.GetGUI("FrameGuildRaidReward")
                );

            go.name = "{index:" + i + "}";
            go.transform.parent = this.transform;

            Vector3 pos = Vector3.zero;
            if (i <= max)
            {
                pos.x = aPosX[0];
                // Entries 1 to 8 fill the left column from y 310 downward in 90-unit steps. Later
                // entries go to the right column, starting again at 310; for example, entry 10 is
                // placed at x 130, y 310 - 90 = 220.
                pos.y = posY + marginY * (i - 1);
            }
            else
            {
                pos.x = aPosX[1];
                pos.y = posY + marginY * (i - 1 - max);
            }
            go.transform.localPosition = pos;
            go.transform.localScale = new Vector3(1f, 1f, 1f);

            FrameGuildRaidReward frame = go.GetComponent<FrameGuildRaidReward>();

            if (null != frame)
            {
                frame.SetData((byte)i);
            }
        }
    }
}

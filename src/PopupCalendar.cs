/*
 * Fills a ten-day attendance calendar. Each day with reward data shows its gift, days already
 * attended are highlighted, and the remaining days are dimmed. On the first opening the effect is
 * moved onto the newest attended day and a sound plays. Info.bFirseOpenCalendar is then cleared so
 * this happens only once.
 */
using UnityEngine;

public class PopupCalendar : GUIPage
{
        private UILabel                 title;

        private UIWidget[]              day         = new UIWidget[10];
        private DynamicProduct[]        gift        = new DynamicProduct[10];
        
        private Transform               trEffect;

        public void Awake()
        {
                var trTitle             = transform.FindChild("Title");
                title                   = Any.GetChild<UILabel>(trTitle, "Name");

                var trDays              = transform.FindChild("Days");
                for( int i = 0; i < 10; ++i )
                {
                        // Day widgets are named Day00 to Day09, each with a Gift child.
                        day[i]          = Any.GetChild<UIWidget>(trDays, "Day0" + i.ToString());
                        gift[i]         = Any.GetChild<DynamicProduct>(day[i].transform, "Gift");
                }

                trEffect                = transform.FindChild("Effect");
        }
        
        public override void OnOpen()
        {
                base.OnOpen();

                // Hides the effect whenever the first-opening flag has already been cleared.
                if( Info.bFirseOpenCalendar == false )
                {
                        trEffect.gameObject.SetActive(false);
                }
        }

        public override void Start()
        {
                var jInfo                       = Info.jAccountInfo;
                int attend_day                  = jInfo.m_byAttendDay;
                title.text                      = Strings.GetSTR("UI0620",attend_day.ToString());
                
                for( int i = 0; i < 10; ++i )
                {
                        JDict.JDictRewardBaseInfo info;
			// Reward days are keyed 1 to 10; a day without data keeps its gift as it was.
			if( JData.Reward.dictRewardAttendInfo.TryGetValue((byte)(i+1), out info) == false ) continue;
			
                        int guet_amount         = info.m_nValue;
                        gift[i].SetMaterial( info.m_eMoneyType, guet_amount );
                        gift[i].gameObject.SetActive( true );

                        // Indices below attend_day are attended days; the last of them, index
                        // attend_day - 1, also gets a dimmed count label.
                        if( i < attend_day )
                        {
                                day[i].alpha = 1f;
                                day[i].color = new Color(1f, 1f, 0f, 1f);

                                if ( i == attend_day - 1 )
                                {
                                        UILabel count = day[i].transform.GetChild<UILabel>("Count");
                                        count.color = new Color(0.5f, 0.5f , 0f, 0.5f);
                                }
                        }
                        else
                        {
                                day[i].alpha = 0.5f;
                        }
                }

                if ( Info.bFirseOpenCalendar )
                {
                        // Five days per row, 160 units apart, with rows 165 apart. Example:
                        // attend_day 7 gives pos_x 1 and pos_y 1, so the effect is placed at
                        // (-160, -60).
                        int pos_x = (attend_day - 1) % 5;
                        int pos_y = (attend_day - 1) / 5;
                        trEffect.localPosition = new Vector3(-320 + (160 * pos_x), 105 - (165 * pos_y), 0);
                        trEffect.gameObject.SetActive(true);
                        ContainerSys.SoundContainer.single.Play("lightfadein" , 2f);
                        Info.bFirseOpenCalendar = false;
                }
        }
}

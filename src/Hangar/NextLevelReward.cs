/*
 * Shows the reward for the player's next level. It looks up the reward for level + 1, hides itself
 * when there is none, and otherwise picks an icon and background colour by reward type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Hangar
{
    public class NextLevelReward : MonoBehaviour
    {

        [SerializeField]
        private Image icon;
        [SerializeField]
        private Image background;
        [SerializeField]
        private Color backBaseColor;
        [SerializeField]
        private Color backCaseColor;

        public void Show()
        {
            // Looks one level ahead: at level 4 this asks for the reward of level 5.
            Data.LevelReward reward = Data.PlayerLevelsList.GetReward(PlayerInfo.PlayerLevel.Level + 1);
            if (reward == null)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);


            // There is no default branch. A type that matches none of these cases leaves the icon
            // and background from the previous call.
            switch (reward.Type)
            {
                case Data.LevelReward.RewardType.Case:
                    {
                        Case rewardCase = Data.CaseList.GetCase(reward.Value);
                        icon.sprite = rewardCase.Icon;
                        // Only the case with ID 2 uses the base colour; every other case uses the
                        // case colour.
                        background.color = rewardCase.ID == 2 ? backBaseColor : backCaseColor;
                        
                    }
                    break;
                case Data.LevelReward.RewardType.Map:
                    {
                        // Map rewards keep their map id in Value, which is converted to int before
                        // the lookup. It throws if Value is not numeric.
                        Data.MapInfo rewardMap = Data.MapList.GetMap(System.Convert.ToInt32(reward.Value));
                        icon.sprite = Data.MapList.GetMapTypeIcon(rewardMap.Type);
                        background.color = backBaseColor;
                    }
                    break;
                case Data.LevelReward.RewardType.Unit:
                    {
                        icon.sprite = Data.UnitsInfo.GetUnit(reward.Value).Icon;
                        background.color = backBaseColor;
                    }
                    break;
                case Data.LevelReward.RewardType.Money:
                    {
                        // Money rewards show only the currency icon. The amount in the price is
                        // not displayed here.
                        PlayerInfo.Price price = reward.Price;
                        icon.sprite = PlayerInfo.MoneyIconList.GetIcon(price.Type);
                        background.color = backBaseColor;
                    }
                    break;
            }
        }
    }
}

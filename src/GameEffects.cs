/*
 * Turns game events into visual feedback: resource or crystal popups when a token group is
 * destroyed, a focus effect on newly spawned tokens, the token destroyer animation, and shop
 * button highlighting. The constructor registers the instance with GameEventDispatcher, which then
 * calls the handlers overridden here; every other event uses the base class implementation.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEffects : IGameEventListener
{
	Match3 	m_Match3;

	public GameEffects(Match3 match3)
	{
		GameEventDispatcher.Instance.AttachListener(this);
		m_Match3 = match3;
	}

	/// <summary>
	/// Every group except the last age index gets a resource popup when its reward is positive, and
	/// groups below the last with a zero or negative reward show nothing. The last group always
	/// spawns a gift token that shows the crystal reward.
	/// </summary>
	public override void TokensGroupDestroyed(int group, Vec2Int originIJ, int tokensInGroup)
	{ 
		int rewardAmount = m_Match3.PlayerStats.GetResourceRewardForGroup (group, tokensInGroup);
		int crystalReward = m_Match3.PlayerStats.GetCrystalsRewardForGroup (group, tokensInGroup);
		Vector3 cellPos = m_Match3.GameField.GetCellPosition(originIJ);

		GameObject uiPopUps = Glue.Instance.m_UIPopUps;

		//Reward for anything othe than Character
		if (group != PlayerStats.m_MaxAgesCount-1 && rewardAmount > 0)
		{
			
			// The popup kind follows the resource that character is priced in for this age, with
			// the group number used as the age index.
			PlayerStats.ResourceType resType = GameConfiguration.Instance.GetCharacterPriceResourceType(group);
			GameObject popUpMoney;

			if (resType == PlayerStats.ResourceType.RT_CULTURE)
			{
				popUpMoney = Pool.Instance.m_AddCulturePopUp.Spawn(cellPos);
			} else if (resType == PlayerStats.ResourceType.RT_SCIENCE)
			{
				popUpMoney = Pool.Instance.m_AddSciencePopUp.Spawn(cellPos);
			} else
			{
				popUpMoney = Pool.Instance.m_AddMoneyPopUp.Spawn(cellPos);
			}

			// SetParent keeps world scale by default, so localScale is reset afterwards to make
			// the popup take its scale from the UI parent.
			popUpMoney.transform.SetParent(uiPopUps.transform);
			popUpMoney.transform.localScale = new Vector3(1, 1, 1);
			popUpMoney.GetComponent<AddResourcePopUp>().PlayAnimation(rewardAmount);
		}
		else if (group == PlayerStats.m_MaxAgesCount - 1)
		{
			// Появляется призовой жетон - забирает
			GameObject prize = Pool.Instance.m_TokenGift.Spawn(cellPos);
			prize.transform.SetParent(uiPopUps.transform);
			prize.transform.localScale = new Vector3(1, 1, 1);
			RectTransform textRT = prize.GetComponent<RectTransform>();
			Text text = textRT.FindChild("Text").gameObject.GetComponent<Text>();
			text.text = string.Format("+{0}", crystalReward);

			// fix for animation bug
			prize.SetActive(false);
			prize.SetActive(true);
		}
	}

	public override void TokenSpawnedAfterMatch(int group, Vec2Int ij)
	{
		Vector3 pos = m_Match3.GameField.GetCellPosition (ij);

		GameObject instance = Pool.Instance.m_TokenFocusEffect.Spawn(pos);
		instance.transform.localScale = new Vector3(1, 1, 1);
	}

	public override void TokenDestroyerActivated(Vec2Int ij)
	{
		Vector3 pos = m_Match3.GameField.GetCellPosition (ij);

		GameObject tokenDestroyerAnim = Glue.Instance.m_TokenDestroyerAnimation;
		if (tokenDestroyerAnim != null)
		{
			// One shared animation object is moved to the cell and restarted by switching it off
			// and on, so a second activation cuts the first one short. The UFOScene child is
			// toggled as well so that its own animation also restarts.
			tokenDestroyerAnim.transform.position = pos;
			tokenDestroyerAnim.SetActive(false);
			tokenDestroyerAnim.SetActive(true);

			GameObject ufoScene = tokenDestroyerAnim.transform.FindChild("UFOScene").gameObject;
			ufoScene.SetActive(false);
			ufoScene.SetActive(true);
		}
	}

	/// <summary>
	/// Lights up the shop button once the warehouse is empty and at most 4 cells are empty; nothing
	/// here turns the highlight off again.
	/// </summary>
	public override void NewTurnStarted()
	{
		int emptyCellsCount = Match3.Instance.GameFieldLogic.GetEmptyCellsCount();
		bool isWarehouseEmpty = Match3.Instance.GameFieldWarehouse.IsWarehouseEmpty();

		GameObject shopButtonLightRays = Glue.Instance.m_ShopButtonLightRays;
		if (isWarehouseEmpty && emptyCellsCount <= 4 && shopButtonLightRays != null)
		{
			shopButtonLightRays.SetActive(true);
		}
	}
}

/*
 * Builds a ScrollListBuilder list of listNum cells when enabled and registers the init and update
 * delegates. Init labels each cell with its zero-padded number, loads a test card icon into it,
 * and routes the cell's button clicks to a log. The update delegate reports m_isLoadTex, which
 * OnFinishedLoadTex sets once the last cell's texture has loaded. Setting reBuild rebuilds the
 * list once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollListBuilderMain : MonoBehaviour
{
	//==========================================================================================
	// member
	//==========================================================================================
	public ScrollListBuilder builder;
	/// <summary>
	/// Cell count passed to Build, both on enable and on each rebuild.
	/// </summary>
	public int listNum;
	/// <summary>
	/// Rebuild request read in Update; it is cleared after one rebuild.
	/// </summary>
	public bool reBuild;
	
	// テストで利用
	private bool m_isLoadTex = false;

	//==========================================================================================
	// unity method
	//==========================================================================================
	private void OnEnable()
	{
		// Build runs first, then both delegates are set on the builder it returns.
		builder
			.Build(listNum)
			.SetCellSettingInitDelegate(OnInitListCell)
			.SetCellSettingUpdateDelegate(OnUpdateListCell)
			;
	}

	/// <summary>
	/// リストセル初期化
	/// </summary>
	private bool OnInitListCell(List<ScrollListBuilderObject> cellList_)
	{

		foreach(ScrollListBuilderObject cell in cellList_)
		{
			// PadLeft(3,'0') turns 7 into "007"; a number of 1234 stays "1234".
			cell.Contents.ChangeLabel("Label", cell.ContentsNo.ToString().PadLeft(3,'0'));

			// Only a cell whose ContentsNo equals Count-1 gets the load callback; with 5 cells
			// that is number 4. If no number matches, m_isLoadTex stays false.
			if (cell.ContentsNo == cellList_.Count - 1)
			{
				cell.Contents.ChangeTexture("Tex", CardData.getTestData(0).fileIconS, OnFinishedLoadTex);
			}
			else
			{
				cell.Contents.ChangeTexture("Tex", CardData.getTestData(0).fileIconS);
			}

			// The button component is appended before AccessComponent reads its onClick from the
			// CmnBtn2 child.
			cell.Contents.AppendComponent<UIButtonCustom>();
			cell.AttachOnClickDelegate(
				cell.Contents.AccessComponent<UIButtonCustom>("CmnBtn2").onClick,
				OnClickButton);
		}

		return true;
	}

	/// <summary>
	/// リストセル更新
	/// </summary>
	private bool OnUpdateListCell(List<ScrollListBuilderObject> cellList_)
	{
		// Stays false until the last cell's texture reports done, and stays true after that, even
		// across rebuilds.
		return m_isLoadTex;
	}

	/// <summary>
	/// テストテクスチャ読み込み完了
	/// </summary>
	private void OnFinishedLoadTex(UITexture tex_)
	{
		m_isLoadTex = true;
	}

	/// <summary>
	/// セル内ボタン押下
	/// </summary>
	private void OnClickButton(ScrollListBuilderObject obj_)
	{
		Debug.Log("OnClick : " + obj_.ContentsNo.ToString());
	}

	

	private void Update()
	{
		// テスト用コード
		if (reBuild)
		{
			// Rebuilds with the current listNum; m_isLoadTex is not reset.
			builder.Build(listNum);
			reBuild = false;
		}
	}
}

/*
 * Runs the registered tasks once per frame, each moving through its init, main and term stages.
 * CreateTask stores the three stage delegates and one value that every stage receives, then moves
 * past any leading null stages. Update calls the current stage with that value and advances only
 * when the stage returns true, so each frame runs at most one stage per task. A task is dropped
 * from the list once it passes term.
 */
using UnityEngine;
using System.Collections.Generic;

//====================================================================================
// 更新制御クラス
//------------------------------------------------------------------------------------
// タスクは init -> main -> term の順に進む。
// 各段階は毎フレーム呼ばれ、true を返した時に次の段階へ進む（null の段階は飛ばす）。
// term が true を返すとタスクは終了する。
//====================================================================================
public class UpdateSystemCtrl : MonoBehaviour
{
	public delegate bool TaskDelegate( object value_ );

	private enum STEP
	{
		INIT = 0,
		MAIN,
		TERM,
		END,
	}

	private class TASK
	{
		public TaskDelegate[] steps;
		public object value;
		public STEP step;
	}

	private List<TASK> m_taskList = new List<TASK>();

	//====================================================================================
	// タスク登録
	//====================================================================================
	public void CreateTask( TaskDelegate main_, object value_, TaskDelegate init_ = null, TaskDelegate term_ = null )
	{
		TASK _task = new TASK();
		// The array order must match STEP, because the current step is cast to int and used as the
		// index.
		_task.steps = new TaskDelegate[] { init_, main_, term_ };
		_task.value = value_;
		_task.step = STEP.INIT;
		SkipEmptyStep( _task );
		m_taskList.Add( _task );
	}

	private void SkipEmptyStep( TASK task_ )
	{
		// END is checked first so that steps[3] is never read. A task with all three stages null
		// reaches END here and is removed on the first Update without any delegate running.
		while ( task_.step != STEP.END && task_.steps[(int)task_.step] == null )
		{
			task_.step++;
		}
	}

	//====================================================================================
	// 更新
	//====================================================================================
	private void Update()
	{
		// A task created while this frame's tasks run starts on the next frame.
		TASK[] _taskArray = m_taskList.ToArray();
		foreach ( TASK _task in _taskArray )
		{
			if ( _task.step != STEP.END && _task.steps[(int)_task.step]( _task.value ) == true )
			{
				_task.step++;
				SkipEmptyStep( _task );
			}
			if ( _task.step == STEP.END )
			{
				m_taskList.Remove( _task );
			}
		}
	}
}

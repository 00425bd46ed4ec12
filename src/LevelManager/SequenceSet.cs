/*
 * Stores the sequence id in DataSource.SequenceId and advances immediately.
 */
using Helpers;
using UnityEngine;

namespace LevelManager
{
	public class SequenceSet : BaseAction
	{
		private int m_SequenceId;
		
		public SequenceSet(int sequenceId)
		{
			this.m_SequenceId = sequenceId;
		}
		
		public override void Run()
		{
			base.Run();
			DataSource.SequenceId = this.m_SequenceId;
			this.Next();
		}
	}
}

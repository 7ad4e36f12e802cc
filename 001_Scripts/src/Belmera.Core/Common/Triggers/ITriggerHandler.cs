/*
 * Progress counter that counts between Start and Stop and reports completion.
 */
namespace Belmera.Common.Triggers
{
	public interface ITriggerHandler
	{
		int NeededCount { get; }
		int CurrentCount { get; }
		bool IsComplete { get; }
		void Start();
		void Stop();
	}
}

/*
 * Forwards each call to Condition, which must be assigned first. Measure replaces Result on every
 * call, even when the run is cancelled.
 */
namespace Logic.MeasSingle
{
    public class MeasSetSingle
    {
        public MeasConditionSingle Condition;
        public MeasResultSingle Result;

        public void SimpleTransfer()
        {
            this.Condition.SimpleTransfer();
        }

        public void TestDriving(int count)
        {
            this.Condition.TestDriving(count);
        }

        public void StartLoopDriving()
        {
            this.Condition.StartLoopDriving();
        }

        public void StopLoopDriving()
        {
            this.Condition.StopLoopDriving();
        }

        public void Measure()
        {
            // After a cancelled run, Result.Wave may be null.
            this.Result = Condition.Measure();
        }

    }
}

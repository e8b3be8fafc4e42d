/*
 * Forwards each call to Condition, which must be assigned first. Measure overwrites Result on
 * every call, even when the run is cancelled.
 */
namespace Logic.MeasAb
{
    public class MeasSetAb
    {
        public MeasConditionAb Condition;
        public MeasResultAb Result;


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
            this.Result = Condition.Measure();
        }

    }
}

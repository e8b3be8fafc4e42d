/*
 * Pairs a measurement condition with its latest result and supplies the virtual impedance used in
 * offline mode. Measure replaces ResultZsp on every call, and SetCalZ builds calZ from that
 * result.
 */
using Logic.MeasSpeakerZ;
using Logic.VirtualImpedance;
using Logic.Tsp;


namespace Logic.MeasSpeakerZ
{
    public class MeasSetZsp
    {
        public MeasConditionZsp ConditionZsp;
        public MeasResultZsp ResultZsp;

        private VirtualZ virtualZ;



        public MeasSetZsp()
        {
            this.virtualZ = new LowPass1(1000);
        }

        public MeasSetZsp(VirtualZ virtualZ)
        {
            this.virtualZ = virtualZ;
        }

        #region 測定 : public void Measure()

        /// <summary>
        /// 測定して演算を行う。ResultZspにセットする
        /// </summary>
        public void Measure(bool isEnableCalZ)
        {
            this.ResultZsp = ConditionZsp.Measure(this.virtualZ, isEnableCalZ);
        }

        #endregion

        #region override string ...

        public override string ToString()
        {
            if (this.ConditionZsp != null)
            {
                // Requires ConditionZsp.Tsp to be set whenever ConditionZsp is.
                return this.ConditionZsp.Tsp.Parameter.GetFeatureString();
            }
            else
            {
                return base.ToString();
            }
        }


        #endregion

        #region public void SetCalZ()

        public void SetCalZ()
        {
            // Needs a completed Measure first, because the calibration values come from the
            // spectrum of ResultZsp.WaveZ together with the pulse's sampling rate and FFT point
            // count.
            this.ConditionZsp.calZ =
                new CalibrationR("自動生成", "A110_B110");
            this.ConditionZsp.calZ.CalcCalValue(
                6.0,
                this.ResultZsp.WaveZ.GetWaveOnFreuency(),
                this.ConditionZsp.Tsp.Parameter.SamplingRate.Value,
                this.ConditionZsp.Tsp.Parameter.FftPoint
                );
        }

        #endregion
    }
}

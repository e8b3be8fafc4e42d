/*
 * Opens the DMM and the signal generator against GPIB resources taken from
 * ResourceManagerClass.Instruments. It then sets the reading the meter returns and compares the
 * command strings each instrument records.
 */
using Ivi.Visa.Interop;
using Model;
using Xunit;

namespace Tests.Model
{
    public class InstrumentTests
    {
        [Fact]
        public void Dmm_AsksForIdAndPicksTheCurrentRangeFromTheFirstReading()
        {
            var dmm = new Dmm();
            dmm.Open();
            var meter = ResourceManagerClass.Instruments["GPIB::22"];
            Assert.Equal("STAND-IN,GPIB::22", dmm.GetId());

            meter.Reading = 0.005;
            meter.Commands.Clear();
            // A reading of 0.005 A selects the 10e-3 range, and two readings cost three :READ?
            // queries, one of them spent picking the range.
            Assert.Equal(new[] { 0.005, 0.005 }, dmm.MeasI(2));
            Assert.Contains("CONF:CURR:DC 10e-3", meter.Commands);
            Assert.Equal(3, meter.Commands.FindAll(c => c == ":READ?").Count);

            meter.Reading = 2;
            dmm.MeasI(0);
            // A first reading of 2 picks the 3 range instead.
            Assert.Contains("CONF:CURR:DC 3", meter.Commands);
            dmm.MeasAcV(0);
            Assert.Contains("CONF:VOLT:AC AUTO", meter.Commands);
            dmm.Close();
        }

        [Fact]
        public void SignalGenerator_SendsItsSettingsAndRefusesAFrequencyOutOfRange()
        {
            var sg = new AnritsuMG443B();
            sg.Open();
            var instrument = ResourceManagerClass.Instruments["GPIB::1"];
            sg.SetFrequency(1000);
            sg.SetLevel(-1.5);
            sg.SetLevel(0.29);
            sg.SetLevelUnit(AnritsuMG443B.LevelUnit.dBm);
            sg.SetOutputImpedance(AnritsuMG443B.OutputImpedance.Balanced600);
            // Levels are sent in hundredths, so -1.5 becomes LV,-150 and 0.29 becomes LV,29; every
            // command ends in CR LF.
            Assert.Equal(new[] { "FQ,1000\r\n", "LV,-150\r\n", "LV,29\r\n", "DB,1\r\n", "OI,6\r\n" }, instrument.Commands);
            // 30000001 Hz is refused with AnritsuMG443BException.
            Assert.Throws<AnritsuMG443BException>(() => sg.SetFrequency(30000001));
            sg.Close();
        }
    }
}

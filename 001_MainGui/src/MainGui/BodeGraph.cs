/*
 * Graph window for one Spectrum: level in dB on Y1 and phase in degrees on Y2, both against a
 * logarithmic frequency axis, drawn by GraphLib's GraphControl with divisions from DivisionSetter.
 * The two channels are made once in the constructor and refilled by every SetGraphData, so a
 * caller may pass a new spectrum as often as it likes. GraphOptionControl lists the two lines;
 * Noticed applies its show flags, and pens changed there are the channels' own pens.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GraphLib;
using Logic;
using MainGui.Graph;
using Model;

namespace MainGui
{
    public class BodeGraph : Form, GraphOptionControl.INoticedGraphOptionChanged
    {
        private const int LevelCh = 0;
        private const int PhaseCh = 1;

        private GraphControl graphControl = new GraphControl { Dock = DockStyle.Fill };
        private GraphOptionControl graphOption = new GraphOptionControl { Dock = DockStyle.Right, Width = 440 };
        private IGraphContents contents;

        public BodeGraph(string title)
        {
            Text = title;
            ClientSize = new Size(1300, 560);
            Controls.Add(graphControl);
            Controls.Add(graphOption);

            GraphControl.IsDesignMode = false;
            graphControl.Initialize(true, true, false);
            contents = graphControl.GetIGraphContents();

            IGridPainter x = contents.GetGrid(GridIndex.X1);
            x.Name = "周波数";
            x.SetDivList(DivisionSetter.CreateFrequencyForAudioLinearDivList(), DivisionSetter.CreateFrequencyForAudioLogDivList());
            x.IsLinearScale = false;
            IGridPainter level = contents.GetGrid(GridIndex.Y1);
            level.Name = "レベル";
            level.SetDivList(DivisionSetter.CreateDecibelPowerLinearDivList(), null);
            level.IsAutoRange = true;
            IGridPainter phase = contents.GetGrid(GridIndex.Y2);
            phase.Name = "位相";
            phase.SetDivList(DivisionSetter.CreatePhaseLinearDivList(), null);

            contents.CreateNewGraphCh(LevelCh, GridIndex.X1, GridIndex.Y1);
            contents.CreateNewGraphCh(PhaseCh, GridIndex.X1, GridIndex.Y2);
            graphOption.SetListener(this);
            graphOption.AddLine(LevelCh, contents.GetGraphCh(LevelCh).GraphPen, "レベル[dB]", true);
            graphOption.AddLine(PhaseCh, contents.GetGraphCh(PhaseCh).GraphPen, "位相[°]", false);
            Noticed();
        }

        /// <summary>
        /// Level is 10*log10(amplitude^2 / baseLine) - shift, the same dB as FormMain's table.
        /// </summary>
        public void SetGraphData(Spectrum spectrum, LogBaseLine baseLine, double shift)
        {
            var levelPoints = new List<PointF>();
            var phasePoints = new List<PointF>();
            for (int i = 0; i < spectrum.Length; i++)
            {
                float frequency = (float)spectrum[i].frequency;
                levelPoints.Add(new PointF(frequency, (float)(10 * Math.Log10(spectrum[i].amplitude * spectrum[i].amplitude / baseLine.Value) - shift)));
                phasePoints.Add(new PointF(frequency, (float)(spectrum[i].phase * 180 / Math.PI)));
            }
            setChannel(LevelCh, levelPoints);
            setChannel(PhaseCh, phasePoints);
            contents.ConstructPaintPoints();
        }

        private void setChannel(int ch, List<PointF> points)
        {
            IGraphChPainter painter = contents.GetGraphCh(ch);
            painter.ClearInputData();
            painter.AddInputList(points);
        }

        public void Noticed()
        {
            contents.GetGraphCh(LevelCh).IsDrawGraph = graphOption.IsShow(LevelCh);
            contents.GetGraphCh(PhaseCh).IsDrawGraph = graphOption.IsShow(PhaseCh);
            contents.ConstructPaintPoints();
        }
    }
}

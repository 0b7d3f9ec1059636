// Stand-in for the CAD host's publishing and plotting notifications. Plain: Publish and Plot
// only raise the events around a job, nothing is printed.
using System;

namespace Autodesk.AutoCAD.Publishing
{
    public delegate void AboutToBeginPublishingEventHandler(object sender, AboutToBeginPublishingEventArgs e);
    public delegate void EndPublishEventHandler(object sender, PublishEventArgs e);
    public delegate void CancelledOrFailedPublishingEventHandler(object sender, PublishEventArgs e);

    public class AboutToBeginPublishingEventArgs : EventArgs
    {
    }

    public class PublishEventArgs : EventArgs
    {
    }

    public class Publisher
    {
        public event AboutToBeginPublishingEventHandler AboutToBeginPublishing;
        public event EndPublishEventHandler EndPublish;
        public event CancelledOrFailedPublishingEventHandler CancelledOrFailedPublishing;

        /// <summary>
        /// A publish job: AboutToBeginPublishing, then EndPublish, or CancelledOrFailedPublishing
        /// when it does not finish.
        /// </summary>
        public void Publish(bool bFinishes)
        {
            if (AboutToBeginPublishing != null)
                AboutToBeginPublishing(this, new AboutToBeginPublishingEventArgs());
            if (bFinishes && EndPublish != null)
                EndPublish(this, new PublishEventArgs());
            else if (!bFinishes && CancelledOrFailedPublishing != null)
                CancelledOrFailedPublishing(this, new PublishEventArgs());
        }
    }
}

namespace Autodesk.AutoCAD.PlottingServices
{
    public delegate void BeginPlotEventHandler(object sender, BeginPlotEventArgs e);
    public delegate void EndPlotEventHandler(object sender, EndPlotEventArgs e);
    public delegate void PlotCancelledEventHandler(object sender, EventArgs e);

    public class BeginPlotEventArgs : EventArgs
    {
    }

    public class EndPlotEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Every manager hears every plot of the host.
    /// </summary>
    public class PlotReactorManager
    {
        private static BeginPlotEventHandler beginPlot_;
        private static EndPlotEventHandler endPlot_;
        private static PlotCancelledEventHandler plotCancelled_;

        public event BeginPlotEventHandler BeginPlot { add { beginPlot_ += value; } remove { beginPlot_ -= value; } }
        public event EndPlotEventHandler EndPlot { add { endPlot_ += value; } remove { endPlot_ -= value; } }
        public event PlotCancelledEventHandler PlotCancelled { add { plotCancelled_ += value; } remove { plotCancelled_ -= value; } }

        /// <summary>
        /// A plot job: BeginPlot, then EndPlot, or PlotCancelled when it does not finish.
        /// </summary>
        public static void Plot(bool bFinishes)
        {
            if (beginPlot_ != null)
                beginPlot_(null, new BeginPlotEventArgs());
            if (bFinishes && endPlot_ != null)
                endPlot_(null, new EndPlotEventArgs());
            else if (!bFinishes && plotCancelled_ != null)
                plotCancelled_(null, EventArgs.Empty);
        }
    }
}

using System;
using System.Globalization;

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.Events
{
    /// <summary>The events between two dates.</summary>
    public class BpGetEventsCommand : BpCommand
    {
        private readonly DateTime from;
        private readonly DateTime to;

        public BpGetEventsCommand(DateTime from, DateTime to)
        {
            this.from = from;
            this.to = to;
        }

        public override string Route => "events?from=" + BpDate.Query(from) + "&to=" + BpDate.Query(to);
    }

    internal static class BpDate
    {
        public static string Query(DateTime date) => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }
}

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.Process
{
    /// <summary>The processes of one event.</summary>
    public class BpGetProcessesCommand : BpCommand
    {
        private readonly int eventID;

        public BpGetProcessesCommand(int eventID)
        {
            this.eventID = eventID;
        }

        public override string Route => "processes?event=" + eventID;
    }
}

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock
{
    /// <summary>The stock of one article and what remains of it between two dates.</summary>
    public class BpGetStockCommand : BpCommand
    {
        private readonly DateTime from;
        private readonly DateTime to;
        private readonly int id;

        public BpGetStockCommand(DateTime from, DateTime to, int id)
        {
            this.from = from;
            this.to = to;
            this.id = id;
        }

        public override string Route => "stock?from=" + Events.BpDate.Query(from) + "&to=" + Events.BpDate.Query(to) + "&id=" + id;
    }
}

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles
{
    /// <summary>The articles registered with BanquetProfi.</summary>
    public class BpGetRegisteredArticlesCommand : BpCommand
    {
        public override string Route => "articles";
    }
}

namespace Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess
{
    /// <summary>Sends a BpUpdateProcessList: updates the processes it names, or adds them to their event.</summary>
    public class BpUpdateProcessCommand : BpCommand
    {
        public override string Route => "processes";
    }
}

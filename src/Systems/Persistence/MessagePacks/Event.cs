/*
 * Serializable event details, all held as strings that default to empty rather than null, under
 * MessagePack keys 0 to 8.
 */
using MessagePack;

#pragma warning disable 0618

namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class Event {
        [Key(0)]  public string CustomerName = "";
        [Key(1)]  public string DateFrom = "";
        [Key(2)]    public string DateTo = "";
        [Key(3)]  public string TimeFrom = "";
        [Key(4)]    public string TimeTo = "";
        [Key(5)] public string EventName = "";
        [Key(6)]       public string Pax = "";
        [Key(7)]    public string ContactName = "";
        [Key(8)]    public string ContactPhone = "";
        
        /// <summary>
        /// Builds "Name,Customer(Contact),DateFrom:TimeFrom-DateTo:TimeTo" and leaves out Pax and
        /// ContactPhone. For example, the fields E, C, P, D1, T1, D2 and T2 give
        /// "E,C(P),D1:T1-D2:T2".
        /// </summary>
        public override string ToString() {
            return
                EventName    + "," +
                CustomerName + "(" + ContactName + ")," +
                DateFrom     + ":" + TimeFrom +
                "-"          + DateTo +
                ":"          + TimeTo;
        }
    }
}

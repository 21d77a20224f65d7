// Stand-in for a Twitch channel poll held by Twitch's servers (unreachable here): its choices and their votes, as TwitchServer keeps them.
using System.Collections.Generic;

namespace TwitchStandIn
{
    public class StandInPoll
    {
        public string Id;
        public string BroadcasterId;
        public string Title;
        public string Status = "ACTIVE";
        public List<StandInPollChoice> Choices = new List<StandInPollChoice>();
    }

    public class StandInPollChoice
    {
        public string Title;
        public int Votes;
    }
}

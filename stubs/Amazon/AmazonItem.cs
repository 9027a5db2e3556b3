// Stand-in for the Amazon in-app purchasing plug-in's AmazonItem (no Amazon store here).
public class AmazonItem {
}

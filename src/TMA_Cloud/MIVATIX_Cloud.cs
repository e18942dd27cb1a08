// MIVATIX_Cloud is the name some callers give the cloud client's namespace
// (MIVATIX_Cloud.xCloud, MIVATIX_Cloud.MyChatMsgEntry): it is TMA_Cloud.
global using MIVATIX_Cloud = TMA_Cloud;

public class ADCVideoZone
{
    /**
     * Sets up an ADC video zone instance
     */
    public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
    {
        zoneId = newZoneId;
        zoneType = newVideoZoneType;
    }

    public ADCVideoZoneType zoneType;
    public string zoneId = string.Empty;
}

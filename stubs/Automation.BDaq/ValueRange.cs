// Stand-in for the Advantech DAQNavi SDK (Automation.BDaq): the input ranges the testers convert.
// ReSharper disable InconsistentNaming
namespace Automation.BDaq
{
    public enum ValueRange
    {
        V_Neg15To15,
        V_Neg10To10,
        V_Neg5To5,
        V_Neg2pt5To2pt5,
        V_Neg1pt25To1pt25,
        V_Neg1To1,
        V_0To15,
        V_0To10,
        V_0To5,
        V_0To2pt5,
        V_0To1pt25,
        V_0To1,
        mV_Neg625To625,
        mV_Neg500To500,
        mV_Neg312pt5To312pt5,
        mV_Neg200To200,
        mV_Neg150To150,
        mV_Neg100To100,
        mV_Neg50To50,
        mV_Neg30To30,
        mV_Neg20To20,
        mV_Neg15To15,
        mV_Neg10To10,
        mV_Neg5To5,
        mV_0To625,
        mV_0To500,
        mV_0To150,
        mV_0To100,
        mV_0To50,
        mV_0To20,
        mV_0To15,
        mV_0To10,
        mA_Neg20To20,
        mA_0To20,
        mA_4To20,
        mA_0To24,
        V_Neg2To2,
        V_Neg4To4,
        V_Neg20To20
    }
}

/*
 * Internal list of the sources measured data can come from: camera, testing machine or sync box.
 */
namespace EvraRen.Domain.DataTypes
{
    internal enum MeasuredDataSourceType
    {
        Camera,
        TestingMachine,
        SyncBox
    }
}

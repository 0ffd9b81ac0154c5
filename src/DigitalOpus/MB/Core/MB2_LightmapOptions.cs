/*
 * Lightmap handling choices, from keeping current lightmapping to generating new UV2 layouts.
 */
namespace DigitalOpus.MB.Core{
    public enum MB2_LightmapOptions
    {
        preserve_current_lightmapping,
        ignore_UV2,
        copy_UV2_unchanged,
        generate_new_UV2_layout,
    }
}

/* Stand-in for the two COM entry points of Windows' ole32 and oleaut32 that Mono and
   Addon.WebCamera call: CoCreateInstance (for `new` on a [ComImport] class) and
   OleCreatePropertyFrame. Built twice, as libole32.so and liboleaut32.so; each hands over to the
   DirectShow stand-in's managed code, which registers itself through StubRegister. */
typedef int (*create_handler)(const void *clsid, const void *iid, void **object);
typedef int (*frame_handler)(void *owner, const void *caption, unsigned pages, const void *page_ids);

static create_handler create;
static frame_handler frame;

void StubRegister(create_handler on_create, frame_handler on_frame)
{
    create = on_create;
    frame = on_frame;
}

int CoCreateInstance(const void *clsid, void *outer, unsigned context, const void *iid, void **object)
{
    return create ? create(clsid, iid, object) : (int)0x80040154; /* REGDB_E_CLASSNOTREG */
}

int OleCreatePropertyFrame(void *owner, unsigned x, unsigned y, const void *caption, unsigned objects,
                           void **unknowns, unsigned pages, const void *page_ids, unsigned lcid,
                           unsigned reserved, void *reserved2)
{
    return frame ? frame(owner, caption, pages, page_ids) : (int)0x80004005; /* E_FAIL */
}

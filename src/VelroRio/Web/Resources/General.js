// Shared client helpers of the VelroRio controls.

// Adds a handler for an event of an element or window ("load", "click", ...).
function al_addEvent(obj, evType, fn) {
    if (obj.addEventListener) {
        obj.addEventListener(evType, fn, false);
        return true;
    }
    if (obj.attachEvent)
        return obj.attachEvent("on" + evType, fn);
    return false;
}

// A dialog window grows or shrinks to fit its content once the page has loaded.
function al_InitResizeForm() {
    al_addEvent(window, "load", function () {
        var body = document.body;
        if (!body || !window.resizeBy)
            return;
        window.resizeBy(body.scrollWidth - body.clientWidth, body.scrollHeight - body.clientHeight);
    });
}

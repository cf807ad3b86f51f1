// Pop-up helpers of the VelroRio controls. The iframe al_ContextHTML_Layer_Frame (a blank page
// written once per page) lies under a shown pop-up, so that SELECT elements do not show through.

// The element's position on the page.
function al_GetElementPosition(el) {
    var x = 0, y = 0;
    while (el) {
        x += el.offsetLeft;
        y += el.offsetTop;
        el = el.offsetParent;
    }
    return { x: x, y: y };
}

// Shows the element at the page position (x, y) above everything else, with the iframe under it.
function al_ShowPopUp(el, x, y) {
    el.style.position = "absolute";
    el.style.left = x + "px";
    el.style.top = y + "px";
    el.style.zIndex = 10001;
    el.style.display = "block";

    var frame = document.getElementById("al_ContextHTML_Layer_Frame");
    if (frame) {
        frame.style.left = x + "px";
        frame.style.top = y + "px";
        frame.style.width = el.offsetWidth + "px";
        frame.style.height = el.offsetHeight + "px";
        frame.style.zIndex = 10000;
        frame.style.display = "block";
    }
}

function al_HidePopUp(el) {
    if (el)
        el.style.display = "none";
    var frame = document.getElementById("al_ContextHTML_Layer_Frame");
    if (frame)
        frame.style.display = "none";
}

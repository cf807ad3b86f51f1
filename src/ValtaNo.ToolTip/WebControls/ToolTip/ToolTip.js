// Client side of the ValtaNo ToolTip control. The server writes, for each control,
//   var al_ToolTip_<ClientID> = new al_ToolTip(); al_ToolTip_<ClientID>.<param> = ...; ...render();
// and handlers on the control's span (and on its associated control) that call the functions below.
// Needs VelroRio's General.js (al_addEvent) and PopUp.js (al_GetElementPosition, al_ShowPopUp, al_HidePopUp).

function al_ToolTip() {
    this.id = "";
    this.name = "";
    this.windowTitle = "";
    this.tipHeader = "";
    this.tipText = "";
    this.tipFooter = "";
    this.tipURL = "";
    this.tipStyleURL = "";
    this.callBackFunction = null;
    this.tipHeight = 0;
    this.tipWidth = 250;
    this.tipMargin = 4;
    this.tipOffsetX = 10;
    this.tipOffsetY = 0;
    this.tipToBottom = false;
    this.tipToTop = false;
    this.tipTypePopup = true;
    this.closeWhenMouseOut = true;
    this.displayOnClick = false;
    this.shadowColor = "";
    this.shadowStrength = 0;
    this.shadowDirection = 135;
    this.tipBackColor = "";
    // CSS text of the styles, and their gradients (an IE filter, or the URL of a gradient image).
    this.tipTooltipStyle = "";
    this.tipHeaderStyle = "";
    this.tipTextStyle = "";
    this.tipFooterStyle = "";
    this.toolTipStyle = "";
    this.headerStyle = "";
    this.textStyle = "";
    this.footerStyle = "";
    this.functionOnShow = "";
    this.functionOnHide = "";

    this.popup = null;
    this.isShown = false;
    this.isTextLoaded = false;
    this.isTextRequested = false;
    this.isWanted = false;
    this.hideTimer = null;
    this.window = null;
}

// HTML-encoded text (as the XML help files hold it) becomes HTML; HTML stays as it is.
function al_ToolTip_Decode(text) {
    var area = document.createElement("textarea");
    area.innerHTML = text;
    return area.value;
}

// A style's gradient: IE's filter is CSS text, anything else the URL of an image stretched over the element.
function al_ToolTip_ApplyGradient(element, gradient) {
    if (!gradient)
        return;
    if (gradient.indexOf("filter") == 0)
        element.style.cssText += ";" + gradient;
    else {
        element.style.backgroundImage = "url(" + gradient + ")";
        element.style.backgroundSize = "100% 100%";
    }
}

al_ToolTip.prototype.render = function () {
    var self = this;
    var popup = document.createElement("div");
    popup.id = this.id + "_tip";
    // A partial update renders the tooltip again: its new tip replaces the old one.
    var old = document.getElementById(popup.id);
    if (old)
        old.parentNode.removeChild(old);
    popup.style.cssText = "position:absolute; display:none; " + this.tipTooltipStyle;
    popup.style.width = this.tipWidth + "px";
    if (this.tipHeight > 0)
        popup.style.height = this.tipHeight + "px";
    if (this.tipBackColor)
        popup.style.backgroundColor = this.tipBackColor;
    al_ToolTip_ApplyGradient(popup, this.toolTipStyle);
    if (this.shadowStrength > 0 && this.shadowColor) {
        var angle = this.shadowDirection * Math.PI / 180;
        popup.style.boxShadow = Math.round(Math.sin(angle) * this.shadowStrength) + "px "
            + Math.round(-Math.cos(angle) * this.shadowStrength) + "px " + this.shadowStrength + "px " + this.shadowColor;
    }

    this.headerPart = this.addPart(popup, "_header", this.tipHeader, this.tipHeaderStyle, this.headerStyle);
    this.textPart = this.addPart(popup, "_tiptext", this.tipText, this.tipTextStyle, this.textStyle);
    this.footerPart = this.addPart(popup, "_footer", this.tipFooter, this.tipFooterStyle, this.footerStyle);

    // Moving from the label into the tip keeps it open.
    popup.onmouseover = function () { self.cancelHide(); };
    popup.onmouseout = function (e) {
        if (self.closeWhenMouseOut && !popup.contains(e.relatedTarget))
            self.hideLater();
    };
    document.body.appendChild(popup);
    this.popup = popup;

    // A click elsewhere closes a tip that stays open on mouse out.
    al_addEvent(document, "click", function (e) {
        var label = document.getElementById(self.id);
        if (self.isShown && !self.closeWhenMouseOut && !popup.contains(e.target) && !(label && label.contains(e.target)))
            self.hide();
    });
};

al_ToolTip.prototype.addPart = function (popup, suffix, html, css, gradient) {
    var part = document.createElement("div");
    part.id = this.id + suffix;
    part.style.cssText = "padding:" + this.tipMargin + "px; " + css;
    al_ToolTip_ApplyGradient(part, gradient);
    this.setPart(part, html);
    popup.appendChild(part);
    return part;
};

// "-" stands for an empty text.
al_ToolTip.prototype.setPart = function (part, html) {
    if (html == "-")
        html = "";
    part.innerHTML = html ? al_ToolTip_Decode(html) : "";
    part.style.display = html ? "" : "none";
};

al_ToolTip.prototype.raise = function (functionName) {
    if (functionName && typeof window[functionName] == "function")
        window[functionName](null, { ClientID: this.id, UniqueID: this.name });
};

// With AJAX behaviour the text comes through the page callback the first time it is needed; true
// while it is on its way (al_TooltipGetText then shows it, if it is still wanted).
al_ToolTip.prototype.requestText = function () {
    if (!this.callBackFunction || this.isTextLoaded)
        return false;
    if (!this.isTextRequested)
        this.callBackFunction();
    this.isTextRequested = this.isWanted = true;
    return true;
};

al_ToolTip.prototype.show = function () {
    this.cancelHide();
    if (!this.tipTypePopup) {
        this.openWindow();
        return;
    }
    if (this.isShown || this.requestText())
        return;

    var label = document.getElementById(this.id);
    var position = al_GetElementPosition(label);
    var x = position.x + label.offsetWidth + this.tipOffsetX;
    var y = position.y + this.tipOffsetY;
    if (this.tipToBottom || this.tipToTop)
        x = position.x + this.tipOffsetX;
    if (this.tipToBottom)
        y = position.y + label.offsetHeight + this.tipOffsetY;

    al_ShowPopUp(this.popup, x, y);
    if (this.tipToTop)
        al_ShowPopUp(this.popup, x, position.y - this.popup.offsetHeight - this.tipOffsetY);
    this.isShown = true;
    this.raise(this.functionOnShow);
};

al_ToolTip.prototype.hide = function () {
    this.cancelHide();
    this.isWanted = false;
    if (!this.isShown)
        return;
    al_HidePopUp(this.popup);
    this.isShown = false;
    this.raise(this.functionOnHide);
};

al_ToolTip.prototype.hideLater = function () {
    var self = this;
    this.cancelHide();
    this.isWanted = false;
    this.hideTimer = window.setTimeout(function () { self.hide(); }, 300);
};

al_ToolTip.prototype.cancelHide = function () {
    if (this.hideTimer) {
        window.clearTimeout(this.hideTimer);
        this.hideTimer = null;
    }
};

// Window display: the tip's page (tipURL), or a page made of title, header, text and footer.
al_ToolTip.prototype.openWindow = function () {
    var features = "resizable=yes,scrollbars=yes,width=" + this.tipWidth + (this.tipHeight > 0 ? ",height=" + this.tipHeight : "");
    var name = "al_ToolTip_" + this.id.replace(/\W/g, "_");
    if (this.tipURL)
        window.open(this.tipURL, name, features);
    else {
        this.window = window.open("", name, features);
        if (!this.requestText())
            this.writeWindow();
    }
    this.raise(this.functionOnShow);
};

al_ToolTip.prototype.writeWindow = function () {
    var win = this.window;
    if (win) {
        var html = "<html><head><title>" + this.windowTitle + "</title>"
            + (this.tipStyleURL ? "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + this.tipStyleURL + "\" />" : "")
            + "</head><body>"
            + (this.tipHeader ? "<div class=\"tipHeader\">" + al_ToolTip_Decode(this.tipHeader) + "</div>" : "")
            + "<div class=\"tipText\">" + al_ToolTip_Decode(this.tipText == "-" ? "" : this.tipText) + "</div>"
            + (this.tipFooter ? "<div class=\"tipFooter\">" + al_ToolTip_Decode(this.tipFooter) + "</div>" : "")
            + "</body></html>";
        win.document.open();
        win.document.write(html);
        win.document.close();
    }
};

function al_ToolTip_Get(id) {
    return window["al_ToolTip_" + id];
}

function al_ToolTip_ClickHandler(id) {
    var tip = al_ToolTip_Get(id);
    if (tip)
        tip.show();
    return false;
}

function al_ToolTip_MouseOverHandler(id, showOnMouseOver) {
    var tip = al_ToolTip_Get(id);
    if (!tip)
        return;
    tip.cancelHide();
    if (showOnMouseOver)
        tip.show();
}

function al_ToolTip_MouseOutHandler(id, event, closeWhenMouseOut) {
    var tip = al_ToolTip_Get(id);
    if (tip && closeWhenMouseOut && tip.tipTypePopup)
        tip.hideLater();
}

// Enter or space shows the tip, Escape hides it.
function al_ToolTip_KeyDown(event, id) {
    var tip = al_ToolTip_Get(id);
    if (!tip)
        return true;
    if (event.keyCode == 13 || event.keyCode == 32) {
        tip.show();
        return false;
    }
    if (event.keyCode == 27)
        tip.hide();
    return true;
}

// IE: the associated control lost the focus; the tip stays while the focus moves into it.
function al_ToolTip_FocusOut(id, event, associatedId) {
    var tip = al_ToolTip_Get(id);
    if (tip && !(tip.popup && tip.popup.contains(event.toElement)))
        tip.hide();
    return true;
}

// The page callback's answer: context is the tooltip's ClientID.
function al_TooltipGetText(result, context) {
    var tip = al_ToolTip_Get(context);
    if (!tip)
        return;
    tip.tipText = result;
    tip.isTextLoaded = true;
    tip.setPart(tip.textPart, result);
    if (!tip.tipTypePopup)
        tip.writeWindow();
    else if (tip.isWanted)
        tip.show();
}

function al_CallBackError(message, context) {
    al_TooltipGetText(message, context);
}

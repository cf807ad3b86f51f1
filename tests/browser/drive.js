// Drives Debian's headless Chromium through playwright-core:  node drive.js URL STEPS_JSON
// STEPS_JSON is an array of steps: ["hover", selector], ["click", selector], ["press", selector, key],
// ["mouse", x, y], ["wait", ms], ["eval", expression], ["clickPopup", selector] (clicks, then the
// steps after it act on the window that the click opened).
// Prints a JSON array of the eval results.
const { chromium } = require("playwright-core");

(async () => {
  const [url, stepsJson] = process.argv.slice(2);
  const browser = await chromium.launch({
    executablePath: "/usr/bin/chromium",
    args: ["--no-sandbox", "--disable-gpu", "--disable-quic", "--no-first-run", "--disable-background-networking",
           "--disable-component-update", "--disable-sync"],
  });
  try {
    const context = await browser.newContext({ locale: process.env.BROWSER_LOCALE || "en-US" });
    let page = await context.newPage();
    await page.goto(url);
    const results = [];
    for (const [action, a, b] of JSON.parse(stepsJson)) {
      if (action === "hover") await page.hover(a);
      else if (action === "click") await page.click(a);
      else if (action === "press") await page.press(a, b);
      else if (action === "mouse") await page.mouse.move(a, b);
      else if (action === "wait") await page.waitForTimeout(a);
      else if (action === "eval") results.push(await page.evaluate(a));
      else if (action === "clickPopup") {
        const [popup] = await Promise.all([page.waitForEvent("popup"), page.click(a)]);
        await popup.waitForLoadState();
        page = popup;
      }
      else throw new Error("unknown step " + action);
    }
    console.log(JSON.stringify(results));
  } finally {
    await browser.close();
  }
})().catch(e => { console.error(e); process.exit(1); });

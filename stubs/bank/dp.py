"""Stand-in for the depository participants' (DP banks') hold services, which cannot be reached from here; bank.py
serves it under /dp/<bank> on 127.0.0.1:8090. The demat accounts (DP id + client id) and their holdings, ISIN ->
[name, total, blocked], and the return URL each bank has registered for the broker come from bank.json. A hold takes
free quantity (total - blocked), a release gives back blocked quantity; the browser is sent back to the return URL
with the reply (XML replies by form POST) in the format clsDPResponse/AllDPResponse parse for that bank:
  /dp/PNB  query string of FormQueryString group 1: msg 5 holdings, 1 hold, 2 release -> msg 6/3/4 with record
  /dp/BOM  DPIFTXN XML of group 2 (HDRQ, HARQ, HRRQ) in RequestParameter -> ResponseParameter HDRP/HARP/HRRP
  /dp/ING  DPIFTXN XML of group 4 (AERQ, HARQ, HRRQ) in RequestParameter -> ResponseParameter OpData AERP/HARP/HRRP
"""
import itertools, json, os, time
import xml.etree.ElementTree as ET
from urllib.parse import parse_qs
from xml.sax.saxutils import escape

CONF = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "bank.json")))
ACCOUNTS, RETURN = CONF["dpaccounts"], CONF["dpreturn"]
REFNO = itertools.count(int(time.time()) % 100000 * 1000)


def change(acct, isin, qty, release):
    """Holds or releases qty of a holding: (response code, description, quantity done)."""
    h = ACCOUNTS.get(acct, {}).get(isin)
    if h is None:
        return "0021", "ISIN not held in the account", 0
    room = h[2] if release else h[1] - h[2]
    if qty <= 0 or qty > room:
        return "0023", "Quantity exceeds the " + ("blocked" if release else "free") + " balance", 0
    h[2] += -qty if release else qty
    return "0000", "Success", qty


def node(tag, *children, **fields):
    return "<%s>%s%s</%s>" % (tag, "".join("<%s>%s</%s>" % (k, escape(str(v)), k) for k, v in fields.items()), "".join(children), tag)


def pnb(q):
    one = lambda k: q.get(k, [""])[0]
    acct, msg = one("dpid") + one("clid"), one("msg")
    reply = {"msg": {"5": "6", "1": "3", "2": "4"}.get(msg, msg), "clid": one("clid")}
    if msg == "5":
        reply["record"] = "|".join("%s,%s,%d,%d,%d" % (i, h[0], h[1], h[2], h[1] - h[2]) for i, h in ACCOUNTS.get(acct, {}).items())
    else:
        rows = []
        for isin, qty in zip(q.get("isin", []), q.get("qty", [])):
            code, _, done = change(acct, isin, int(qty), msg == "2")
            sign = -1 if msg == "2" else 1      # the change of the blocked quantity
            rows.append("%s,%d,%s,%d" % (isin, sign * int(qty), "true" if code == "0000" else "false", sign * done))
        reply.update(record="|".join(rows), brkid=one("brkid"), exc=one("exc"), dpid=one("dpid"), brktransid=one("brktransid"),
                     pnbtransid=next(REFNO))
    return reply


def bom(root, hdr, tp):
    head = dict(MSGVER=hdr.get("MSGVER", ""), MSGTP=tp, SYSID=hdr.get("SYSID", ""), EXGCD=hdr.get("EXGCD", ""), SENDTM=time.strftime("%Y%m%d%H%M%S"))
    if tp == "HDRP":
        acct = root.findtext(".//CLIKEY") or ""
        rows = [node("HDRPDTL", ISIN_CODE=i, ISIN_NAME=h[0], QUANTITY=h[1] - h[2], TOT_BLOCK_QTY=h[2]) for i, h in ACCOUNTS.get(acct, {}).items()]
        return node("DPIFTXN", node("TXNHDR", **head, TXNREFNO=hdr.get("TXNREFNO", ""), CREFNO=next(REFNO)),
                    node("TXNDTL", *rows, RECCNT=len(rows), CLIKEY=acct))
    rows = []
    for d in root.iter(tp[:2] + "RQDTL"):
        f = {e.tag: e.text or "" for e in d}
        code, desc, done = change(f.get("CLIKEY", ""), f.get("ISIN", ""), int(f.get("REQQTY") or 0), tp == "HRRP")
        rows.append(node(tp + "DTL", SRNO=f.get("SRNO", ""), CLIKEY=f.get("CLIKEY", ""), ISIN=f.get("ISIN", ""), REQQTY=f.get("REQQTY", ""),
                         RESPQTY=done, RESPCD=code, RESPDESC=desc, BOS_REF_NO=f.get("BOS_REF_NO", ""), DP_REF_NO=next(REFNO)))
    return node("DPIFTXN", node("TXNHDR", **head), node("TXNDTL", *rows, RECCNT=len(rows)))


def ing(root, hdr, tp):
    acct = root.findtext(".//CLIKEY") or ""
    head = dict(MSGVER=hdr.get("MSGVER", ""), MSGTP=tp, SYSID=hdr.get("SYSID", ""), SENDTM=time.strftime("%Y%m%d%H%M%S"),
                CREFNO=hdr.get("TXNREFNO", ""), TXNREFNO=next(REFNO))
    if tp == "AERP":
        rows = [node("AERPDTL", ISIN=i, CONAME=h[0], FBAL=h[1], ONHOLD=h[2], UPQTY=0) for i, h in ACCOUNTS.get(acct, {}).items()]
        return node("INGDP", node("OpData", node("TXNDTL1", RECCNT=len(rows), RESPCD="0000"), node("CLIKEY", acct), *rows, **head))
    d = {e.tag: e.text or "" for e in root.find(".//TXNDTL")}
    code, desc, done = change(acct, d.get("ISIN", ""), int(d.get("IREQQTY") or 0), tp == "HRRP")
    return node("INGDP", node("OpData", node("TXNDTL", CLIKEY=acct, ISIN=d.get("ISIN", ""), IREQQTY=d.get("IREQQTY", ""), IRESQTY=done,
                                             RESPCD=code, RESPDESC=desc), **head, EXGCD=hdr.get("EXGCD", "")))


def serve(bank, query, body, send_back):
    q = parse_qs(query + "&" + (body if not body.lstrip().startswith("<") else ""), keep_blank_values=True)
    if bank not in RETURN:
        return 404, "text/plain", "Unknown DP bank"
    if bank == "PNB":
        return 200, "text/html", send_back(RETURN[bank], pnb(q))
    try:
        root = ET.fromstring(q.get("RequestParameter", [body])[0])
        hdr = {e.tag: e.text or "" for e in root.find(".//TXNHDR")}
        tp = hdr["MSGTP"][:-1] + "P"
    except (ET.ParseError, TypeError, KeyError):
        return 400, "text/plain", "Invalid DPIFTXN request"
    return 200, "text/html", send_back(RETURN[bank], {"ResponseParameter": (bom if bank == "BOM" else ing)(root, hdr, tp)}, "post")

// Stand-in for the show's messaging server: the show lookup over HTTP, socket.io login and sync for
// the displays, and operator POSTs that store and send syncs and messages or drop the displays.
// node server.js --port N --show CODE... (port 0 picks a free one)
const http = require('http');
const crypto = require('crypto');
const { Server } = require('socket.io');

const shows = new Map();
let port = 3000;
let flag = null;
for (const arg of process.argv.slice(2)) {
  if (arg.startsWith('--')) flag = arg;
  else if (flag === '--port') port = Number(arg);
  else if (flag === '--show') shows.set(arg, { hash: crypto.randomBytes(8).toString('hex'), state: new Map() });
}

// A blank 64x32 placeholder logo.
const LOGO = Buffer.from('iVBORw0KGgoAAAANSUhEUgAAAEAAAAAgCAYAAACinX6EAAAAHklEQVR42u3BAQ0AAADCoPdPbQ8HFAAAAAAAAADwbiAgAAGwRW23AAAAAElFTkSuQmCC', 'base64');

function send(res, status, body, type = 'application/json') {
  res.writeHead(status, { 'Content-Type': type });
  res.end(type === 'application/json' ? JSON.stringify(body) : body);
}

const server = http.createServer((req, res) => {
  const path = req.url.split('?')[0].split('/').filter(Boolean).map(decodeURIComponent);
  if (req.method === 'GET' && path.join('/') === 'logo.png') return send(res, 200, LOGO, 'image/png');
  const code = path[1];
  const show = path[0] === 'shows' && shows.get(code);
  if (!show) return send(res, 404, { error: 'no such show' });
  if (req.method === 'GET' && path.length === 2) return send(res, 200, { hash: show.hash });
  if (req.method !== 'POST') return send(res, 404, { error: 'not found' });
  if (path[2] === 'drop' && path.length === 3) {
    // As a dropped network would: the displays' TCP connections close under socket.io.
    for (const socket of io.of('/').sockets.values()) if (socket.rooms.has(code)) socket.request.socket.destroy();
    return send(res, 200, { ok: true });
  }
  let body = '';
  req.on('data', chunk => { body += chunk; });
  req.on('end', () => {
    let data;
    try { data = JSON.parse(body); } catch { return send(res, 400, { error: 'the body is not JSON' }); }
    if (path[2] === 'sync' && path.length === 5) {
      const module = `${path[3]}.${path[4]}.message`;
      show.state.set(module, data);
      io.to(code).emit('message', { module, event: 'sync', data });
    } else if (path[2] === 'message' && path.length === 3) {
      io.to(code).emit('message', data);
    } else {
      return send(res, 404, { error: 'not found' });
    }
    send(res, 200, { ok: true });
  });
});

const io = new Server(server);
io.on('connection', socket => {
  const { code, hash } = socket.handshake.query;
  const show = shows.get(code);
  if (!show || show.hash !== hash) {
    // Cut once the reason has gone out.
    socket.conn.once('drain', () => socket.disconnect(true));
    socket.emit('disconnect-reason', show ? 'wrong hash' : 'no such show');
    return;
  }
  socket.join(code);
  socket.on('clock-sync', () => socket.emit('clock-sync', { serverTime: Date.now() }));
  socket.on('login', login => socket.emit('logged-in', { loginToken: login && login.loginToken, type: login && login.type }));
  socket.on('message', message => {
    if (message && message.event === 'req') {
      if (show.state.has(message.module)) {
        socket.emit('message', { module: message.module, event: 'sync', data: show.state.get(message.module) });
      }
    } else {
      console.log(`action ${code} ${JSON.stringify(message)}`);
    }
  });
});

server.listen(port, '127.0.0.1', () => console.log(`listening on http://127.0.0.1:${server.address().port}`));
